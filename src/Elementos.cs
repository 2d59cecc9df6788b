/*
 * Hides the linked object while a collider whose Elementos value is "aire" stays in this trigger;
 * any collider leaving shows it again.
 */
using UnityEngine;

public class Elementos : MonoBehaviour {
    public string elemento;
    public GameObject objeto;

    void Start () {
        
    }

    void Update () {
        
    }

    void OnTriggerStay (Collider col) {
        if (col.GetComponent<Elementos>().elemento == "aire") {
            objeto.SetActive(false);
        }
    }	

    void OnTriggerExit (Collider col) {
        objeto.SetActive(true);
    }
}
