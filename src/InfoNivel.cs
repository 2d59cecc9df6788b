/*
 * Public strings for the current and next episode and level, with no behaviour of their own.
 */
using UnityEngine;

public class InfoNivel : MonoBehaviour {

    public string episodio = string.Empty;
    public string nivel = string.Empty;
    public string episodioSiguiente = string.Empty;
    public string nivelSiguiente = string.Empty;

    void Start () {
        
    }
	
	void Update () {
		
	}
}
