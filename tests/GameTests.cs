/*
 * xUnit tests that play the game through the commands the host reads, or by calling its components
 * directly, and check objects, saved prefs and the active scene. Engine objects, scenes,
 * PlayerPrefs and GameManager.sharedInstance are all static. For that reason parallel runs are
 * off, and every test calls Start, which clears what an earlier test kept. Drag presses at (0, 0):
 * a 150-pixel rise moves a piece three units along z, from z -3 onto its cell. A frame is 1/60 s,
 * so frames 60 is one second.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    /// <summary>
    /// A new run of the game: what an earlier test kept across scenes goes, then the host starts.
    /// </summary>
    private static void Start (bool useSistema = false) {
        // The old manager's rewarded handler is detached so it no longer reacts to rewards once a
        // new manager takes over.
        GameManager old = GameManager.sharedInstance;
        if (old) {
            old.rewardBasedVideo.OnAdRewarded -= old.HandleRewardBasedVideoRewarded;
        }
        GameManager.sharedInstance = null;
        // Kept objects survive scene loads, so each active GameManager or Music is destroyed until
        // GameObject.Find finds neither. Destroyed objects leave the engine's list, which ends the
        // loop.
        for (GameObject kept; (kept = GameObject.Find("GameManager") ?? GameObject.Find("Music")) != null; ) {
            UnityEngine.Object.Destroy(kept);
        }
        PlayerPrefs.DeleteAll();
        Screen.sleepTimeout = 0;
        Scenes.Start(useSistema);
    }

    private static void Do (params string[] lines) => Array.ForEach(lines, Program.Execute);

    /// <summary>
    /// Loads a level directly, skipping the menu; the one frame performs the load and runs the new
    /// Start methods.
    /// </summary>
    private static void Level (string name) {
        SceneManager.LoadScene(name);
        Engine.Frame();
    }

    /// <summary>
    /// Presses at (0, 0) and moves and releases at (x, y); a move under 10 pixels counts as a touch
    /// that turns the piece 90 degrees.
    /// </summary>
    private static void Drag (string pieza, int x, int y) => Do("mouse 0 0", pieza + " OnMouseDown", $"mouse {x} {y}", pieza + " OnMouseDrag", pieza + " OnMouseUp");

    /// <summary>
    /// Each piece rises 150 pixels onto its own cell, then one second passes for the completion to
    /// show.
    /// </summary>
    private static void Finish () {
        for (int i = 1; i <= 3; i++) {
            Drag("Pieza" + i, 0, 150);
        }
        Do("frames 60");
    }

    private static T Get<T> (string name) where T : Component => Program.Find(name).GetComponent<T>();

    private static string Scene () => SceneManager.GetActiveScene().name;

    [Fact]
    public void GameManagerBootsInTheMenuAndTheNextMenuCopyDestroysItself () {
        Start();
        GameManager gameManager = GameManager.sharedInstance;
        Assert.Equal((1, 1), (gameManager.chapter, gameManager.level));
        Assert.True(gameManager.rewardBasedVideo.IsLoaded() && gameManager.interstitial.IsLoaded());
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        Level("1_1");
        Do("PlayController goToMainMenu", "frames");
        Assert.Equal("MenuPrincipal", Scene());
        Assert.Same(gameManager, GameManager.sharedInstance);
        Assert.Null(Helpers.FindIncludingInactive("GameManager"));
    }

    [Fact]
    public void ProgressNeverMovesBack () {
        Start();
        GameManager gameManager = GameManager.sharedInstance;
        // Saving 1_2 after 1_3 keeps 1_3, and saving 1_3 after 2_1 keeps 2_1: the chapter is
        // compared before the level.
        gameManager.SaveStatusOnPrefs(1, 3);
        gameManager.SaveStatusOnPrefs(1, 2);
        gameManager.LoadPrefs();
        Assert.Equal((1, 3), (gameManager.chapter, gameManager.level));
        gameManager.SaveStatusOnPrefs(2, 1);
        gameManager.SaveStatusOnPrefs(1, 3);
        gameManager.LoadPrefs();
        Assert.Equal((2, 1), (gameManager.chapter, gameManager.level));
    }

    [Theory]
    [InlineData("es-ES", "Bienvenido \n\ra")]
    [InlineData("en-GB", "Welcome \n\rto")]
    [InlineData("fr-FR", "Welcome \n\rto")]
    public void TextsFollowTheSystemLanguage (string culture, string welcome) {
        CultureInfo before = CultureInfo.CurrentUICulture;
        // French has no member in the stub's SystemLanguage, so it becomes Unknown and gets the
        // English text.
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try {
            Start();
            Assert.Equal(welcome, Get<Text>("Welcome").text);
        } finally {
            CultureInfo.CurrentUICulture = before;
        }
    }

    [Fact]
    public void MenuSwitchesToTheGalleryThatMovesToTheSavedChapterAndBack () {
        Start();
        PlayerPrefs.SetInt("chapter", 2);
        // Chapter 2 is saved first; the menu is reloaded, then the gallery opens and gets a second
        // for its animation.
        Do("Menu cargarNivel MenuPrincipal", "frames", "Menu cargarGaleria", "frames 60");
        Assert.False(Program.Find("ButtonPlay").activeSelf);
        Assert.True(Program.Find("ButtonBack").activeSelf);
        Assert.True(Get<Animator>("Galeria").GetBool("galeriaVisible"));
        Assert.False(Get<Animator>("Logo").GetBool("portadaVisible") || Get<Animator>("PiezasPortada").GetBool("portadaVisible") || Get<Animator>("CeldaDummy").GetBool("portadaVisible"));
        // Capitulo1 and Capitulo2, built at x 0 and 10, are now at -10 and 0, which puts the saved
        // chapter 2 at 0.
        Assert.Equal(-10, Program.Find("Capitulo1").transform.localPosition.x, 0.1);
        Assert.Equal(0, Program.Find("Capitulo2").transform.localPosition.x, 0.1);

        Do("Menu cargarMainMenu", "frames");
        Assert.True(Program.Find("ButtonPlay").activeSelf && Get<Animator>("CeldaDummy").GetBool("portadaVisible"));
        Assert.False(Program.Find("ButtonBack").activeSelf || Get<Animator>("Galeria").GetBool("galeriaVisible"));
    }

    [Fact]
    public void CoverStripLoops () {
        Start();
        Transform portada = Program.Find("Portada").transform;
        // One frame moves the strip from -29.995 to -30.005, 0.01 to the left; once it is past
        // -30, the next frame puts it at 13.185.
        portada.position = new Vector3(-29.995f, 0, 0);
        Do("frames");
        Assert.Equal(-30.005, portada.position.x, 0.001);
        Do("frames");
        Assert.Equal(13.185, portada.position.x, 0.001);
    }

    [Fact]
    public void PiecesOnEveryCellCompleteTheLevel () {
        Start();
        Level("1_1");
        // Pieza1 starts at (0, -3); rising 150 pixels adds 3 on z and lands it on Celda1 at (0,
        // 0).
        Drag("Pieza1", 0, 150);
        Assert.True(Get<celda>("Celda1").ocupada);
        // 500 pixels each way adds 10 to x and z, which leaves the piece at (11, 7), far from any
        // cell, so it goes back to (1, -3).
        Drag("Pieza2", 500, 500);
        Assert.Equal("(1.00, 0.00, -3.00)", Program.Find("Pieza2").transform.position.ToString());
        // No movement is a touch: the piece turns to 90 degrees and, with no cell within half a
        // unit, returns to its start.
        Drag("Pieza3", 0, 0);
        Assert.Equal(90, Program.Find("Pieza3").transform.eulerAngles.y);
        Drag("Pieza2", 0, 150);
        Do("frames");
        Assert.False(PlayController.sharedInstance.levelCompleted);

        Drag("Pieza3", 0, 150);
        // With all three cells taken, a second is enough for the modal, the 1#1 label, the sound
        // and saved progress of 1_2.
        Do("frames 60");
        Assert.True(Program.Find("LevelCompletedModal").activeSelf);
        Assert.Equal("1#1", Get<Text>("TextLevel").text);
        Assert.True(Get<AudioSource>("PlayController").isPlaying);
        Assert.Equal((1, 2), (PlayerPrefs.GetInt("chapter", 1), PlayerPrefs.GetInt("level")));

        Level("1_3");
        Finish();
        Assert.Equal((2, 1), (PlayerPrefs.GetInt("chapter"), PlayerPrefs.GetInt("level")));
    }

    [Fact]
    public void OneModalAtATimeRestartReloadsTheLevelWithoutAdAndMainMenuLeaves () {
        Start();
        Level("1_1");
        PlayController first = PlayController.sharedInstance;
        Drag("Pieza1", 0, 150);
        // The interstitial timer is set past 90 s, yet restarting still leaves
        // lastTimeInterstitial at 0.
        GameManager.sharedInstance.timer = 100;
        Do("PlayController showRestartLevelModal", "frames 60", "PlayController showGoToMainMenuModal");
        Assert.False(Program.Find("GoToMainMenuModal").activeSelf);

        Do("PlayController restartLevel LevelResetModal", "frames 60");
        Assert.Equal("1_1", Scene());
        Assert.NotSame(first, PlayController.sharedInstance);
        Assert.False(Get<celda>("Celda1").ocupada);
        Assert.Equal(0, GameManager.sharedInstance.lastTimeInterstitial);

        Do("PlayController showGoToMainMenuModal", "frames 60", "PlayController goToMainMenu", "frames");
        Assert.Equal("MenuPrincipal", Scene());
    }

    [Fact]
    public void HintPlacesTheNextPieceOnItsCellUntilOneIsLeft () {
        Start();
        Level("1_1");
        // Pieza2 moves -1 on x and 3 on z, onto Celda1 at (0, 0), which is Pieza1's final cell;
        // the hint then puts Pieza1 there and Pieza2 back.
        Drag("Pieza2", -50, 150);
        Do("PlayController showShowHintModal", "frames 60", "PlayController showHint", "frames");
        Assert.Equal("(0.00, 0.00, 0.00)", Program.Find("Pieza1").transform.position.ToString());
        Assert.Equal("(1.00, 0.00, -3.00)", Program.Find("Pieza2").transform.position.ToString());
        Assert.True(Get<celda>("Celda1").ocupada && Get<Button>("HintButton").interactable);

        // After another hint Pieza2 is on Celda2; only Pieza3 is left, so the hint button turns
        // off.
        Do("frames 30", "PlayController showShowHintModal", "frames 60", "PlayController showHint", "frames");
        Assert.True(Get<celda>("Celda2").ocupada);
        Assert.False(Get<Button>("HintButton").interactable);
    }

    [Fact]
    public void NextLevelShowsAnInterstitialAfterNinetySecondsAndTheLastGoesToTheMenu () {
        Start();
        Level("1_1");
        Finish();
        Do("PlayController goToNextLevel", "frames 60");
        Assert.Equal("1_2", Scene());
        Assert.Equal(0, GameManager.sharedInstance.lastTimeInterstitial);

        // 5400 frames are 90 seconds, after which moving on shows an interstitial.
        Do("frames 5400");
        Finish();
        Do("PlayController goToNextLevel", "frames 60");
        Assert.Equal("1_3", Scene());
        Assert.True(GameManager.sharedInstance.lastTimeInterstitial > 90);

        // The level after 2_3 would be 3_1, which is not built, and the game goes to the menu
        // instead.
        Level("2_3");
        Finish();
        Do("PlayController goToNextLevel", "frames 60");
        Assert.Equal("MenuPrincipal", Scene());
    }

    [Fact]
    public void GameManagerStatesMusicAndExit () {
        Start();
        GameManager gameManager = GameManager.sharedInstance;
        gameManager.StartGame();
        Assert.Equal(GameState.inGame, gameManager.currentGameState);
        Level("1_1");
        gameManager.GoToMainMenu();
        Do("frames");
        Assert.Equal((GameState.mainMenu, "MenuPrincipal"), (gameManager.currentGameState, Scene()));

        Do("Music PlayMusic");
        Assert.True(Get<AudioSource>("Music").isPlaying);
        Do("Music StopMusic");
        Assert.False(Get<AudioSource>("Music").isPlaying);

        // ExitGame quits, so Run stops before reading the show line left in the input.
        var input = new StringReader("Menu ExitGame\nshow\n");
        Program.Run(input, false);
        Assert.Equal("show", input.ReadLine());
    }

    [Fact]
    public void DraggingTheFloorTiltsTheCameraBetween55And85 () {
        Start();
        Level("1_1");
        Transform camera = Program.Find("Main Camera").transform;
        // Dragging 100 pixels down tilts the camera from 60 to 70 degrees. Moving 500 down would
        // pass 85 and 500 up would fall under 55, and each is held at its limit.
        Do("mouse 0 0", "Floor OnMouseDown", "mouse 0 -100", "Floor OnMouseDrag");
        Assert.Equal(70, camera.eulerAngles.x, 0.001);
        Do("mouse 0 -500", "Floor OnMouseDrag");
        Assert.Equal(85, camera.eulerAngles.x);
        Do("mouse 0 500", "Floor OnMouseDrag");
        Assert.Equal(55, camera.eulerAngles.x);
    }

    [Fact]
    public void AireInsideHidesTheObjectAndLeavingShowsIt () {
        Start();
        Level("1_1");
        // Hueco's own collider leaves Marca shown; only Aire's hides it, and Aire leaving shows it
        // again.
        Do("Hueco OnTriggerStay Hueco");
        Assert.True(Program.Find("Marca").activeSelf);
        Do("Hueco OnTriggerStay Aire");
        Assert.False(Program.Find("Marca").activeSelf);
        Do("Hueco OnTriggerExit Aire");
        Assert.True(Program.Find("Marca").activeSelf);
    }

    [Fact]
    public void HelpersFindInactiveObjectsAndFadeIn () {
        Start();
        // GameObject.Find skips the inactive ButtonBack, which FindIncludingInactive still finds,
        // as it finds Capitulo3 under Galeria.
        Assert.Null(GameObject.Find("ButtonBack"));
        Assert.Equal("ButtonBack", Helpers.FindIncludingInactive("ButtonBack").name);
        Assert.Equal("Capitulo3", Helpers.FindIncludingInactive("Capitulo3").name);
        Assert.Null(Helpers.FindIncludingInactive("Nadie"));

        CanvasGroup panel = new GameObject("Panel").AddComponent<CanvasGroup>();
        Helpers helpers = Get<Helpers>("Menu");
        // StartCoroutine runs the fade to its first yield at once, which has set alpha to 0; sixty
        // frames later alpha is about 1.
        helpers.StartCoroutine(helpers.fadeIn(panel.gameObject));
        Assert.Equal(0, panel.alpha);
        Do("frames 60");
        Assert.Equal(1, panel.alpha, 0.02);
    }

    [Fact]
    public void SistemaLevelShowsItsPanelWhenCompleteAndMovesOn () {
        Start(true);
        PlayerPrefs.SetInt("level", 3);
        Level("1_3");
        Assert.Equal("1#3", Get<Text>("NivelTexto").text);
        Drag("Pieza1", 0, 150);
        Do("sistema reiniciarNivel", "frames 60");
        Assert.Equal("1_3", Scene());
        Assert.Equal("(0.00, 0.00, -3.00)", Program.Find("Pieza1").transform.position.ToString());
        Finish();
        Assert.True(Program.Find("PanelNivelCompletado").activeSelf);
        Assert.Equal(1, Get<CanvasGroup>("PanelNivelCompletado").alpha, 0.02);

        Do("sistema siguienteNivel", "frames");
        Assert.Equal(("2_1", 2, 1), (Scene(), PlayerPrefs.GetInt("chapter"), PlayerPrefs.GetInt("level")));
        // Leaving a sistema level opens the Galeria scene with the gallery at the saved chapter 2.
        Do("sistema salirMenu", "frames");
        Assert.Equal("Galeria", Scene());
        Assert.True(Get<menuPrincipal>("Menu").galeriaVisible);
        Assert.Equal(2, Get<galeria>("Galeria").episodio_actual);
    }

    [Fact]
    public void TypedCommandsFinishALevel () {
        Start();
        TextWriter before = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try {
            Program.Run(new StringReader("Menu cargarNivel 1_1\nframes\n" + string.Concat(new[] { "Pieza1", "Pieza2", "Pieza3" }.Select(pieza => $"mouse 0 0\n{pieza} OnMouseDown\nmouse 0 150\n{pieza} OnMouseDrag\n{pieza} OnMouseUp\n")) + "frames 60\nshow\nNadie hola\nPlayController nada\nquit\nshow\n"), false);
        } finally {
            Console.SetOut(before);
        }
        Assert.True(PlayController.sharedInstance.levelCompleted);
        string shown = output.ToString();
        Assert.Contains("TextLevel (0.00, 0.00, 0.00) text \"1#1\"", shown);
        Assert.Contains("No object named Nadie", shown);
        Assert.Contains("SendMessage nada has no receiver!", shown);
        // Two parts mean one Scene header: only the show before quit ran.
        Assert.Equal(2, shown.Split("Scene ").Length);
    }
}
