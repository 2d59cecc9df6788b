/*
 * Main menu controller: two flags switch between the title view and the gallery, and each frame
 * they drive the logo animation and which of the play and back buttons is active. Other menu
 * objects poll these same flags.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//Controlador del menú Principal
public class menuPrincipal : MonoBehaviour {
	public GameObject buttonPlay;
	public GameObject buttonBack;
	public Animator logoAnimator;
	public bool portadaVisible = true;
	public bool galeriaVisible = false;
	// Use this for initialization
	void Start () {
		// Reloads progress saved during play into GameManager.
		GameManager.sharedInstance.LoadPrefs ();
	}
	
	// Update is called once per frame
	void Update () {
		logoAnimator.SetBool ("portadaVisible", portadaVisible);
		buttonPlay.SetActive (portadaVisible);
		buttonBack.SetActive (galeriaVisible);
	}

	public void cargarNivel (string nivel) {
	   SceneManager.LoadScene(nivel);
	}

	public void cargarGaleria () {
		portadaVisible = false;
		galeriaVisible = true;
	}

	public void cargarMainMenu () {
		portadaVisible = true;
		galeriaVisible = false;
	}

	public void ExitGame () {
		Application.Quit();
	}
}
