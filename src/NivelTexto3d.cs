/*
 * Writes the current PlayController's chapter and level, e.g. "2#3", into this object's TextMesh
 * once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class NivelTexto3d : MonoBehaviour {

    public GameObject playController;   

	void Start () {
        gameObject.GetComponent<TextMesh>().text = PlayController.sharedInstance.chapter + "#" + PlayController.sharedInstance.level;
    }

    void Update () {
        
    }
}
