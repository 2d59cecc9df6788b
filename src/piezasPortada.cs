/*
 * Keeps this object's Animator in step with the title view by copying menuPrincipal's
 * portadaVisible flag every frame.
 */
using UnityEngine;

public class piezasPortada : MonoBehaviour {
	public GameObject menu;
	private Animator anim;

	void Start () {
		anim = gameObject.GetComponent<Animator>();
	}
	
	void Update () {
		anim.SetBool("portadaVisible", menu.gameObject.GetComponent<menuPrincipal>().portadaVisible);
	}
}
