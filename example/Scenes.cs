// Unity's part of loading a scene: the scenes are not files here, so each scene's objects are built in
// code, with their components and inspector values, when the stand-in's SceneManager names the scene.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes {
    /// <summary>
    /// Levels carry the older controller, sistema, in place of PlayController.
    /// </summary>
    public static bool UseSistema;

    public static void Start (bool useSistema) {
        UseSistema = useSistema;
        // Removing before adding keeps a single handler when Start runs again, as each test does,
        // so no scene is built twice.
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
        // LoadScene only records the name. The frame that follows performs the load and builds the
        // menu through Build, then starts its behaviours within that same frame.
        SceneManager.LoadScene("MenuPrincipal");
        Engine.Frame();
    }

    public static void Build (Scene scene) {
        // Both names build the same menu and differ only in which view starts visible.
        if (scene.name == "MenuPrincipal" || scene.name == "Galeria") {
            Menu(scene.name == "Galeria");
        } else if (Regex.IsMatch(scene.name, "^[12]_[1-3]$")) {
            Level(scene.name[0] - '0', scene.name[2] - '0');
        }
    }

    private static void Menu (bool galeriaVisible) {
        // A new GameManager and Music are made on every menu load, even when copies kept from
        // earlier scenes exist.
        new GameObject("GameManager").AddComponent<GameManager>();
        GameObject music = new GameObject("Music");
        // The clip lets the Music source report playing once it is played.
        music.AddComponent<AudioSource>().clip = new AudioClip();
        music.AddComponent<GameManager.MusicPlayer>();

        GameObject menuObject = new GameObject("Menu");
        menuPrincipal menu = menuObject.AddComponent<menuPrincipal>();
        menuObject.AddComponent<Helpers>();
        // The UI stands under a Canvas, as in Unity; Helpers.FindIncludingInactive searches below the roots.
        GameObject canvas = new GameObject("Canvas");
        menu.buttonPlay = Create("ButtonPlay", canvas);
        menu.buttonBack = Create("ButtonBack", canvas);
        menu.logoAnimator = Create("Logo", canvas).AddComponent<Animator>();
        // Exactly one of the two views starts visible.
        menu.portadaVisible = !galeriaVisible;
        menu.galeriaVisible = galeriaVisible;

        new GameObject("Portada").AddComponent<portadaBucle>();
        GameObject piezas = new GameObject("PiezasPortada");
        piezas.AddComponent<Animator>();
        piezas.AddComponent<piezasPortada>().menu = menuObject;
        GameObject celdaDummy = new GameObject("CeldaDummy");
        celdaDummy.AddComponent<Animator>();
        celdaDummy.AddComponent<menuCeldaDummy>().menu = menuObject;
        Texto("Welcome", "WELCOME", canvas);

        GameObject galeriaObject = new GameObject("Galeria");
        galeriaObject.AddComponent<Animator>();
        galeriaObject.AddComponent<galeria>().menu = menuObject;
        for (int n = 1; n <= 3; n++) {
            // Chapter texts start at x 0, 10 and 20 under Galeria, keyed CHAPTER_1 to CHAPTER_3,
            // with episodio equal to n.
            galeriaEpisodio capitulo = Texto("Capitulo" + n, "CHAPTER_" + n, galeriaObject, (n - 1) * 10).AddComponent<galeriaEpisodio>();
            capitulo.episodio = n;
            capitulo.menu = menuObject;
        }
    }

    private static void Level (int chapter, int level) {
        // After level 3 comes level 1 of the next chapter: 1_3 leads to 2_1, while 2_3 leads to
        // 3_1, a name Build does not build.
        int nextChapter = level < 3 ? chapter : chapter + 1;
        int nextLevel = level < 3 ? level + 1 : 1;

        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = 5;
        camera.transform.eulerAngles = new Vector3(60, 45, 0);
        new GameObject("Floor").AddComponent<floor>().mainCamera = camera;

        GameObject movable = new GameObject("Movable");
        // Celda1 to Celda3 stand as scene roots at x 0, 1 and 2 on z 0. Each piece starts at z -3,
        // three units before the cell of the same number, and names that cell as its final one.
        for (int i = 1; i <= 3; i++) {
            GameObject celda = Create("Celda" + i, null, i - 1);
            // drag finds its drop targets by this tag.
            celda.tag = "celda_construible";
            celda.AddComponent<celda>();
            Create("Pieza" + i, movable, i - 1, -3).AddComponent<drag>().final = celda;
        }

        GameObject canvas = new GameObject("Canvas");
        GameObject hintButton = Create("HintButton", canvas);
        hintButton.AddComponent<Button>();
        if (chapter == 1) {
            Texto("Tuto", "TUTO_" + level, canvas);
        }
        GameObject aire = new GameObject("Aire");
        // Both carry a Collider so the host can pass Aire as the trigger argument of an OnTrigger
        // message sent to Hueco; Marca is the object Hueco shows or hides.
        aire.AddComponent<Collider>();
        aire.AddComponent<Elementos>().elemento = "aire";
        GameObject hueco = new GameObject("Hueco");
        hueco.AddComponent<Collider>();
        hueco.AddComponent<Elementos>().objeto = Create("Marca", hueco);

        // This branch returns early, so a sistema level has none of the PlayController objects
        // below.
        if (UseSistema) {
            GameObject sistemaObject = new GameObject("sistema");
            sistema controlador = sistemaObject.AddComponent<sistema>();
            controlador.camara = camera;
            controlador.panelNivelCompletado = Create("PanelNivelCompletado", canvas);
            controlador.panelNivelCompletado.AddComponent<CanvasGroup>();
            // The completion panel starts hidden.
            controlador.panelNivelCompletado.SetActive(false);
            controlador.episodio = chapter.ToString();
            controlador.nivel = level.ToString();
            controlador.episodioSiguiente = nextChapter.ToString();
            controlador.nivelSiguiente = nextLevel.ToString();
            GameObject nivelTexto = Create("NivelTexto", canvas);
            nivelTexto.AddComponent<Text>();
            nivelTexto.AddComponent<NivelTexto>().sistema = sistemaObject;
            return;
        }

        GameObject controllerObject = new GameObject("PlayController");
        PlayController controller = controllerObject.AddComponent<PlayController>();
        controller.chapter = chapter;
        controller.level = level;
        controller.nextChapter = nextChapter;
        controller.nextLevel = nextLevel;
        controller.gameCamera = camera;
        controller.showHintButton = hintButton;
        // Each modal holds a translated text and starts inactive.
        controller.levelCompletedModal = Modal("LevelCompletedModal", "MODAL_COMPLETED", canvas);
        Create("TextLevel", controller.levelCompletedModal).AddComponent<Text>();
        controller.levelResetModal = Modal("LevelResetModal", "MODAL_RESET_LEVEL", canvas);
        controller.goToMainMenuModal = Modal("GoToMainMenuModal", "MODAL_GO_MAIN_MENU", canvas);
        controller.showHintModal = Modal("ShowHintModal", "MODAL_HINT", canvas);
        controller.audioLevelComplete = new AudioClip();
        GameObject nivelTexto3d = new GameObject("NivelTexto");
        nivelTexto3d.AddComponent<TextMesh>();
        nivelTexto3d.AddComponent<NivelTexto3d>().playController = controllerObject;
    }

    private static GameObject Create (string name, GameObject parent = null, float x = 0, float z = 0) {
        GameObject created = new GameObject(name);
        // The parent is set before the local position, so x and z are offsets from the parent; a
        // null parent leaves a scene root.
        created.transform.parent = parent?.transform;
        created.transform.localPosition = new Vector3(x, 0, z);
        return created;
    }

    /// <summary>
    /// A text whose key Language translates.
    /// </summary>
    private static GameObject Texto (string name, string key, GameObject parent, float x = 0) {
        GameObject texto = Create(name, parent, x);
        // The text starts as the key, and Language replaces it with the translation, so WELCOME
        // becomes the greeting the tests expect.
        texto.AddComponent<Text>().text = key;
        texto.AddComponent<Language>();
        return texto;
    }

    private static GameObject Modal (string name, string key, GameObject canvas) {
        GameObject modal = Create(name, canvas);
        modal.AddComponent<CanvasRenderer>();
        Texto("Texto", key, modal);
        // Deactivated after its text is added, so the text is hidden along with it.
        modal.SetActive(false);
        return modal;
    }
}
