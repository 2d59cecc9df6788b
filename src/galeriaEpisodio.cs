/*
 * Slides one chapter tile to its slot relative to the current chapter while the gallery is
 * visible. At start each tile writes the player's saved chapter into the parent galeria, then
 * reads it back every frame.
 */
using UnityEngine;

/*
 * Controlador de cada capítulo en la galería
 */
public class galeriaEpisodio : MonoBehaviour {
	private int episodio_player;
	public int episodio;
	public GameObject menu;
	private int episodio_actual = 1;

	void Awake () {		
	}
	
	void Start () {
		episodio_player = GameManager.sharedInstance.chapter;
		transform.parent.GetComponent<galeria>().episodio_actual = episodio_player;
	}
	
	void Update () {
		episodio_actual = transform.parent.GetComponent<galeria>().episodio_actual;
		moverCapitulo();
	}

	private void moverCapitulo () {
		// Desplazar el episodio si es necesario
		if (menu.gameObject.GetComponent<menuPrincipal>().galeriaVisible) {
			// Target x is 10 units per chapter from the current one, and each frame covers a tenth
			// of the gap: tile 3 with current 1 at x 0 goes to 2, then 3.8, easing toward 20.
			float pos_diff = (episodio - episodio_actual) * 10 - transform.localPosition.x;
			if (pos_diff > 0) {
				this.transform.localPosition = new Vector3(this.transform.localPosition.x + pos_diff / 10, this.transform.localPosition.y, this.transform.localPosition.z);
			}
			if (pos_diff < 0) {
				this.transform.localPosition = new Vector3(this.transform.localPosition.x + pos_diff / 10, this.transform.localPosition.y, this.transform.localPosition.z);
			}
		}
	}
	
	private void checkNavigation () {
	}
}
