/*
 * Copies menuPrincipal's galeriaVisible flag into this object's Animator every frame;
 * episodio_actual is the chapter the tiles are placed around, written by galeriaEpisodio.
 */
using UnityEngine;

public class galeria : MonoBehaviour {
	public GameObject menu;
	private Animator anim;
	public int episodio_actual = 1;

	void Start () {
		anim = gameObject.GetComponent<Animator>();
	}
	
	void Update () {
		anim.SetBool("galeriaVisible", menu.gameObject.GetComponent<menuPrincipal>().galeriaVisible);
	}
}
