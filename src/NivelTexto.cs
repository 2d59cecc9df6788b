/*
 * Shows the level label as episode#level, e.g. "1#4", read once at start from the sistema
 * component on the assigned object.
 */
using UnityEngine;
using UnityEngine.UI;

public class NivelTexto : MonoBehaviour {

    public GameObject sistema;   

	void Start () {
        string episodio = this.sistema.GetComponent<sistema>().episodio;
        string nivel = this.sistema.GetComponent<sistema>().nivel;
        gameObject.GetComponent<Text>().text = episodio + "#" + nivel;
    }

    void Update () {
        
    }
}
