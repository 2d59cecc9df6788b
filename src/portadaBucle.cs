/*
 * Scrolls this object left by 0.01 units per physics step and, once it passes x −30, moves it 43.2
 * units right, so it loops endlessly.
 */
using UnityEngine;

public class portadaBucle : MonoBehaviour {

    void Start () {
        
    }

    void FixedUpdate () {
        if (this.gameObject.transform.position.x < -30) {
            this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x + 43.2f, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
        }
        this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x - 0.01f, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
    }
}
