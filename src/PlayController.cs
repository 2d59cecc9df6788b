/*
 * Runs one level scene: each frame it checks whether every buildable cell is occupied, and on
 * completion saves progress through GameManager and fades in the completed modal with a sound. It
 * also owns the reset, main-menu and hint modals, whose open state sets isModal and keeps the show
 * methods from opening another. Hints come from rewarded videos: showHint plays one and
 * GameManager's reward handler calls executeHint, which puts the next movable piece in place.
 * Camera coroutines zoom in at start and zoom out before GameManager loads the same or the next
 * level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/*
 * Sistema general que controla el nivel en marcha
 */
public class PlayController : MonoBehaviour {

    /// <summary>
    /// Cells tagged celda_construible, gathered once in Start; completion needs every one of them
    /// occupied.
    /// </summary>
    private GameObject[] list;
    /// <summary>
    /// Set by Awake to the newest instance; GameManager's reward handler reaches the level through
    /// it.
    /// </summary>
    public static PlayController sharedInstance;

    public int chapter;
    public int level;
    /// <summary>
    /// Target of goToNextLevel and the progress saved when the level is completed.
    /// </summary>
    public int nextChapter;
    public int nextLevel;

    public bool levelCompleted;
    public GameObject levelCompletedModal;
    public GameObject levelResetModal;
    public GameObject goToMainMenuModal;
    public GameObject showHintModal;

    public GameObject movablePieces;

    public Camera gameCamera;
    public GameObject showHintButton;

    private float cameraStartSize;

    /// <summary>
    /// Index of the next child of Movable a hint will place; reset to 0 on restart and on next
    /// level.
    /// </summary>
    private int hintCounter;

    /// <summary>
    /// Recomputed each Update from the active flags of the four modals.
    /// </summary>
    public bool isModal = false;

    public AudioClip audioLevelComplete;
    private AudioSource audioPlayer;

    private void Awake () {
        sharedInstance = this;
    }

	void Start () {        
        this.list = GameObject.FindGameObjectsWithTag("celda_construible");
        StartCoroutine(gameCameraStart());   
        movablePieces = GameObject.Find("Movable");
        this.hintCounter = 0;
        // AudioSource added at runtime to play the completion clip.
        this.audioPlayer = gameObject.AddComponent<AudioSource>();
    }

    void Update () {
        this.checkLevelCompleted();

        // With 5 pieces the button is enabled for hintCounter 0 to 3, so hints can place four
        // pieces and the last is left to the player.
        if (this.hintCounter < this.movablePieces.transform.childCount - 1) {
            this.showHintButton.GetComponent<Button>().interactable = true;
        } else {
            this.showHintButton.GetComponent<Button>().interactable = false;
        }

        if (this.levelCompletedModal.activeSelf || this.levelResetModal.activeSelf || this.goToMainMenuModal.activeSelf || this.showHintModal.activeSelf) {
            this.isModal = true;
        } else {
            this.isModal = false;
        }
    }    

    private void checkLevelCompleted () {
        // levelCompleted latches the result, so saving and the modal happen once per level load
        // even though this runs every frame; with no tagged cells the level counts as completed on
        // the first frame.
        if (this.levelCompleted == false) {
            bool itsCompleted = true;
            foreach (GameObject celda in this.list) {
                if (celda.GetComponent<celda>().ocupada == false) {
                    itsCompleted = false;
                }
            }
            if (itsCompleted == true) {
                this.levelCompleted = true;                
                // Saves the next chapter and level, not the current ones, so stored progress
                // points at where the player goes next.
                GameManager.sharedInstance.SaveStatusOnPrefs(this.nextChapter, this.nextLevel);
                this.showLevelCompletedModal();
            }
        }
    }

    private void showLevelCompletedModal () {
        // Shown only when no other modal is open; checkLevelCompleted calls this just once, at the
        // moment levelCompleted turns true.
        if (this.levelCompleted == true && this.isModal == false) {
            // Label reads chapter#level, e.g. "1#5".
            this.levelCompletedModal.transform.Find("TextLevel").GetComponent<Text>().text = this.chapter + "#" + this.level;
            StartCoroutine(this.fadeIn(this.levelCompletedModal));
            this.audioPlayer.clip = this.audioLevelComplete;
            this.audioPlayer.Play();
        }
    }

    public void showRestartLevelModal () {
        if (this.isModal == false) {
            this.levelResetModal.SetActive(true);
            StartCoroutine(this.fadeIn(this.levelResetModal));
        }
    }

    public void restartLevel (GameObject modalOfOrigin) {        
        // The zoom-out coroutine reloads this same level when it finishes, so the modal fade and
        // the zoom run together.
        StartCoroutine(this.gameCameraEnd());        
        StartCoroutine(this.fadeOut(modalOfOrigin));
        this.hintCounter = 0;
    }

    public void closeRestartLevelModal () {
        StartCoroutine(this.fadeOut(this.levelResetModal));
    }

    public void showGoToMainMenuModal () {
        if (this.isModal == false) {
            this.goToMainMenuModal.SetActive(true);
            StartCoroutine(this.fadeIn(this.goToMainMenuModal));
        }
    }

    public void closeGoToMainMenuModal () {
        StartCoroutine(this.fadeOut(this.goToMainMenuModal));
    }

    public void goToMainMenu () {
        SceneManager.LoadScene("MenuPrincipal");
    }

    public void showShowHintModal () {
        if (this.isModal == false) {
            this.showHintModal.SetActive(true);
            StartCoroutine(this.fadeIn(this.showHintModal));
        }
    }

    public void closeShowHintModal () {
        StartCoroutine(this.fadeOut(this.showHintModal));
    }

    public void showHint () {
        // With no video loaded nothing plays and no hint is given; the modal closes either way,
        // and the hint itself arrives later through GameManager's reward callback.
        if (GameManager.sharedInstance.rewardBasedVideo.IsLoaded()) {
            GameManager.sharedInstance.rewardBasedVideo.Show();
        }
        this.closeShowHintModal();
    }

    public void executeHint () {
        if (this.hintCounter < this.movablePieces.transform.childCount - 1) {
            // Calls resetPieza on every piece from hintCounter to the last, then positionOnFinal
            // on piece hintCounter; pieces placed by earlier hints are not reset.
            for (int i = this.hintCounter; i < this.movablePieces.transform.childCount; i++) {
                this.movablePieces.transform.GetChild(i).transform.GetComponent<drag>().resetPieza();                
            }
            this.movablePieces.transform.GetChild(this.hintCounter).GetComponent<drag>().positionOnFinal();
            this.hintCounter++;
        }
    }

    public void goToNextLevel () {
        StartCoroutine(this.gameCameraNextLevel());        
        StartCoroutine(this.fadeOut(this.levelCompletedModal));
        this.hintCounter = 0;
    }

    private IEnumerator fadeOut (GameObject objeto) {
        // Step fixed from the first frame's time: at 0.02 s frames it is 0.1, so alpha drops from
        // 0.8 to 0 in about 8 frames while the panel rises from 6 toward 30 units above its start,
        // then it returns to its start and is deactivated, ready for the next fadeIn.
        float velocidadFade = Time.deltaTime / 0.2f;
        Vector3 originalPos = objeto.gameObject.transform.position;
        for (float i = 0.8f; i > 0; i -= velocidadFade) {
            objeto.gameObject.GetComponent<CanvasRenderer>().SetAlpha(i);
            objeto.gameObject.transform.position = new Vector3(originalPos.x, originalPos.y + 30 - i * 30, originalPos.z);
            yield return null;
        }
        objeto.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0.0f);
        objeto.gameObject.transform.position = new Vector3(originalPos.x, originalPos.y, originalPos.z);
        objeto.SetActive(false);
    }

    private IEnumerator fadeIn (GameObject objeto) {
        // At 0.02 s frames the step is about 0.033, so in about 24 frames the panel rises from 30
        // units below toward its place as alpha climbs, then snaps to the saved position at alpha
        // 0.8.
        float velocidadFade = Time.deltaTime / 0.6f;
        Vector3 originalPos = objeto.gameObject.transform.position;
        objeto.gameObject.SetActive(true);
        for (float i = 0.0f; i < 0.8f; i += velocidadFade) {
            objeto.gameObject.GetComponent<CanvasRenderer>().SetAlpha(i);
            objeto.gameObject.transform.position = new Vector3(originalPos.x, originalPos.y - 30 + i * 30, originalPos.z);
            yield return null;
        }
        objeto.gameObject.GetComponent<CanvasRenderer>().SetAlpha(0.8f);
        objeto.gameObject.transform.position = new Vector3(originalPos.x, originalPos.y, originalPos.z);
    }

    private IEnumerator gameCameraIn () {
        float actualSize = this.gameCamera.orthographicSize;

        for (float i = actualSize; i < 10; i += Time.deltaTime / 2) {
            this.gameCamera.orthographicSize = i;
            yield return null;            
        }
    }

    private IEnumerator gameCameraStart () {
        // Captured before the zoom so the exit zooms can scale their steps from it.
        this.cameraStartSize = this.gameCamera.orthographicSize;

        // Starts at size 400 and shrinks by a step proportional to the remaining gap, an ease-out:
        // with start size 5 at 0.02 s frames the first step is 0.02 × 395.1 × 2.5 ≈ 19.8, about 5%
        // of the gap per frame; the +0.1 keeps the step above zero so the loop ends.
        for (float i = 400; i > cameraStartSize; i -= Time.deltaTime * (i - cameraStartSize + 0.1f) * 2.5f) {
            this.gameCamera.orthographicSize = i;
            yield return null;
        }
    }

    private IEnumerator gameCameraEnd () {
        // The step grows with the distance from cameraStartSize, so the zoom-out accelerates: at
        // 0.02 s frames that distance grows 40% each frame, reaching 400 in about 25 frames.
        for (float i = this.gameCamera.orthographicSize; i < 400; i += Time.deltaTime * (i - this.cameraStartSize + 0.1f) * 20f) {
            this.gameCamera.orthographicSize = i;
            yield return null;
        }

        // Same level again with noAds true, so a restart does not trigger an interstitial.
        GameManager.sharedInstance.LoadLevel(this.chapter, this.level, true);
    }

    private IEnumerator gameCameraNextLevel () {
        for (float i = this.gameCamera.orthographicSize; i < 400; i += Time.deltaTime * (i - this.cameraStartSize + 0.1f) * 20f) {
            this.gameCamera.orthographicSize = i;
            yield return null;
        }

        // noAds false lets GameManager show an interstitial if one is loaded and more than 90
        // seconds have passed.
        GameManager.sharedInstance.LoadLevel(this.nextChapter, this.nextLevel, false);
    }
}
