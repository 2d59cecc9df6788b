/*
 * Copies menuPrincipal's portadaVisible flag into this object's Animator every frame, so its
 * animation follows the title view.
 */
using UnityEngine;

public class menuCeldaDummy : MonoBehaviour {
	public GameObject menu;
	private Animator anim;

	void Start () {
		anim = gameObject.GetComponent<Animator>();
	}
	
	void Update () {
		anim.SetBool("portadaVisible", menu.gameObject.GetComponent<menuPrincipal>().portadaVisible);
	}
}
