/*
 * Runs a level scene: each frame it checks that every buildable cell is occupied, then shows the
 * completion panel with a fade and a camera zoom. siguienteNivel saves progress and loads the next
 * scene named from episodioSiguiente and nivelSiguiente; reiniciarNivel zooms out and reloads the
 * current one. Scene names follow the episodio_nivel pattern, e.g. "1_2".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/*
 * Estado actual del nivel, inicio, fin, contador, etc.
 */
public class sistema : MonoBehaviour {

    public bool nivelCompletado;
    private GameObject[] lista;
    public GameObject panelNivelCompletado;
    public Camera camara;
    private float startSize;

    public bool juegoActivo;

    public string episodio = string.Empty;
    public string nivel = string.Empty;
    public string episodioSiguiente = string.Empty;
    public string nivelSiguiente = string.Empty;

    void Start () {        
        // Cells are gathered once at start; cells tagged later are not checked.
        this.lista = GameObject.FindGameObjectsWithTag("celda_construible");
        // Refreshes environment lighting as the level starts.
        DynamicGI.UpdateEnvironment();
        StartCoroutine(this.camaraStart());
    }

    void Update () {
        // There is no latch here: the check runs every frame, and the panel's active flag stops
        // the fade and zoom from restarting.
        this.nivelCompletado = true;
        foreach (GameObject celda in this.lista) {
            if (celda.GetComponent<celda>().ocupada == false) {
                this.nivelCompletado = false;
            }
        }
        if (this.nivelCompletado == true) {     
            this.mostrarMensajeCompletado();           
        } 
    }

    private void mostrarMensajeCompletado (){        
        if (this.panelNivelCompletado.gameObject.activeSelf == false) {
            this.panelNivelCompletado.gameObject.SetActive(true);
            StartCoroutine(this.fadeIn(this.panelNivelCompletado));
            StartCoroutine(this.camaraIn());
        }
    }

    public void reiniciarNivel () {
        StartCoroutine(this.camaraEnd());        
    }

    public void siguienteNivel () {

        // int.Parse throws on empty or non-numeric strings.
        if (PlayerPrefs.GetInt("chapter") < int.Parse(this.episodioSiguiente)) {
            // Moving to a later chapter resets the saved level to 1 before the level check below:
            // with saved 1/4 and next 2/3 this stores chapter 2 level 1, then the next check
            // raises it to 3.
            PlayerPrefs.SetInt("chapter", int.Parse(this.episodioSiguiente));
            PlayerPrefs.SetInt("level", 1);
        }
        // PlayerPrefs.GetInt without a default returns 0 for a missing key, so on first run the
        // chapter step above applies for any next chapter above 0.
        if (PlayerPrefs.GetInt("chapter") == int.Parse(this.episodioSiguiente) && PlayerPrefs.GetInt("level") < int.Parse(this.nivelSiguiente)) {
            PlayerPrefs.SetInt("level", int.Parse(this.nivelSiguiente));
        }

        // Uses the strings as written: episodioSiguiente "2" and nivelSiguiente "3" load "2_3".
        SceneManager.LoadScene(this.episodioSiguiente + "_" + this.nivelSiguiente);
    }

    public void cargarNivel (int episodio, int nivel) {
        SceneManager.LoadScene(episodio + "_" + nivel);
    }

    public void salirMenu () {
        // Leaves to the scene named Galeria, not to MenuPrincipal.
        SceneManager.LoadScene("Galeria");
    }

    private IEnumerator fadeIn (GameObject objeto) {
        float velocidadFade = Time.deltaTime / 1f;
        objeto.gameObject.GetComponent<CanvasGroup>().alpha = 0;
        for (float i = 0; i < 1; i += velocidadFade) {
            objeto.gameObject.GetComponent<CanvasGroup>().alpha = i;
            yield return null;
        }
    }

    /// <summary>
    /// Widens the view toward size 10 at 0.5 units per second; a camera already at 10 or more is
    /// left unchanged.
    /// </summary>
    private IEnumerator camaraIn () {
        float actualSize = this.camara.orthographicSize;

        for (float i = actualSize; i < 10; i += Time.deltaTime / 2) {
            this.camara.orthographicSize = i;
            yield return null;            
        }
    }

    private IEnumerator camaraStart () {
        this.startSize = this.camara.orthographicSize;

        // Eases from size 400 down to the start size, removing about 5% of the remaining gap per
        // frame at 0.02 s frames.
        for (float i = 400; i > this.startSize; i -= Time.deltaTime * (i - this.startSize + 0.1f) * 2.5f) {
            this.camara.orthographicSize = i;
            yield return null;
        }

        // Snaps to the exact start size, since the last value set in the loop stays a little above
        // it.
        this.camara.orthographicSize = this.startSize;
    }

    private IEnumerator camaraEnd () {
        // Starts from the saved startSize rather than the current size and grows by 10 × Δt of
        // itself per frame, ×1.2 at 0.02 s frames, so from size 5 it reaches 400 in about 24
        // frames.
        for (float i = this.startSize; i < 400; i += Time.deltaTime * i * 10) {
            this.camara.orthographicSize = i;
            yield return null;
        }

        // Reloads the current level once the zoom-out ends.
        SceneManager.LoadScene(this.episodio + "_" + this.nivel);
    }
}
