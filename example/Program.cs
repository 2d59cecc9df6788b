// The host: does Unity's part and nothing else. It loads "MenuPrincipal", runs frames and takes the
// player's input as typed commands, one a line, until quit, the end of input or Application.Quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
    /// <summary>
    /// Any argument equal to sistema, in any position, gives levels the older sistema controller;
    /// without one they get PlayController.
    /// </summary>
    public static void Main (string[] args) => Run(Console.In, args.Contains("sistema"));

    public static void Run (TextReader input, bool useSistema) {
        bool quit = false;
        // The flag is checked before each read, so after a command that quits, the next line stays
        // in the input.
        Application.quitting += () => quit = true;
        Scenes.Start(useSistema);
        // The quit line itself is consumed, and any lines after it stay unread.
        for (string line; !quit && (line = input.ReadLine()) != null && line.Trim() != "quit"; ) {
            Execute(line);
        }
    }

    public static void Execute (string line) {
        // Repeated and leading spaces give no empty words, so a blank line does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) {
            return;
        }
        switch (words[0]) {
            case "frames":
                // The count defaults to one frame. Zero or a negative count runs none, and a word
                // that is not an integer makes int.Parse throw.
                for (int i = words.Length > 1 ? int.Parse(words[1]) : 1; i > 0; i--) {
                    Engine.Frame();
                }
                break;
            case "mouse":
                // Invariant culture keeps the decimal point meaning the same under a Spanish or
                // any other UI culture. x and y are pointer pixels, and z stays 0.
                Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
                break;
            case "show":
                Show();
                break;
            default:
                // Any other first word names an object, the second the method to call on it and
                // the third its argument, as in Menu cargarNivel 1_1.
                GameObject target = Find(words[0]);
                if (target == null) {
                    Console.WriteLine("No object named " + words[0]);
                } else {
                    target.SendMessage(words.ElementAtOrDefault(1) ?? "", Argument(words));
                }
                break;
        }
    }

    /// <summary>
    /// Objects of the active scene, inactive ones too, else those kept across scene loads.
    /// </summary>
    public static GameObject Find (string name) => Helpers.FindIncludingInactive(name) ?? GameObject.Find(name);

    /// <summary>
    /// An argument that names an object is that object, or its Collider for a trigger: the engine's
    /// physics is not rebuilt, so a trigger is typed.
    /// </summary>
    private static object Argument (string[] words) {
        // A third word that names no object is passed on as the plain string. Without a third word
        // the argument is null, and words after the third are ignored.
        GameObject named = words.Length > 2 ? Find(words[2]) : null;
        if (named == null) {
            return words.ElementAtOrDefault(2);
        }
        return words[1].StartsWith("OnTrigger") ? named.GetComponent<Collider>() : named;
    }

    private static void Show () {
        Scene scene = SceneManager.GetActiveScene();
        Console.WriteLine("Scene " + scene.name);
        var roots = new List<GameObject>();
        scene.GetRootGameObjects(roots);
        // Kept objects are left out of the scene roots, so the two known ones are looked up by
        // name and listed after them.
        roots.Add(GameObject.Find("GameManager"));
        roots.Add(GameObject.Find("Music"));
        roots.ForEach(root => Show(root, "  "));
        // Only keys already saved are printed; language is read as a string and the others as
        // integers.
        var saved = new[] { "chapter", "level", "language" }.Where(PlayerPrefs.HasKey);
        Console.WriteLine("PlayerPrefs" + string.Concat(saved.Select(key => " " + key + "=" + (key == "language" ? PlayerPrefs.GetString(key) : PlayerPrefs.GetInt(key).ToString()))));
    }

    private static void Show (GameObject shown, string indent) {
        // An inactive object is skipped along with all its children, even active ones.
        if (!shown.activeSelf) {
            return;
        }
        Console.WriteLine(indent + shown.name + " " + shown.transform.position + Describe(shown));
        for (int i = 0; i < shown.transform.childCount; i++) {
            Show(shown.transform.GetChild(i).gameObject, indent + "  ");
        }
    }

    /// <summary>
    /// Gives one phrase per component present, in this fixed order; an object with none of them
    /// shows only its name and position.
    /// </summary>
    private static string Describe (GameObject shown) {
        string what = "";
        if (shown.GetComponent<Text>() is Text text) what += " text \"" + Escape(text.text) + "\"";
        if (shown.GetComponent<TextMesh>() is TextMesh mesh) what += " text \"" + Escape(mesh.text) + "\"";
        if (shown.GetComponent<Button>() is Button button) what += " interactable " + button.interactable;
        if (shown.GetComponent<CanvasGroup>() is CanvasGroup group) what += " alpha " + Number(group.alpha);
        if (shown.GetComponent<CanvasRenderer>() is CanvasRenderer canvas) what += " alpha " + Number(canvas.GetAlpha());
        if (shown.GetComponent<Animator>() is Animator animator) what += " portadaVisible " + animator.GetBool("portadaVisible") + " galeriaVisible " + animator.GetBool("galeriaVisible");
        if (shown.GetComponent<Camera>() is Camera camera) what += " size " + Number(camera.orthographicSize) + " angles " + camera.transform.eulerAngles;
        if (shown.GetComponent<AudioSource>() is AudioSource audio) what += audio.isPlaying ? " playing" : " silent";
        // Pieces show their angles because a short touch turns them by 90 degrees.
        if (shown.GetComponent<drag>()) what += " angles " + shown.transform.eulerAngles;
        if (shown.GetComponent<celda>() is celda cell) what += cell.ocupada ? " taken" : " free";
        return what;
    }

    /// <summary>
    /// Escaping keeps each object on one output line; a null text stays null and prints as empty
    /// quotes.
    /// </summary>
    private static string Escape (string text) => text?.Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");

    /// <summary>
    /// Two decimals in invariant culture: 0.5 prints as 0.50.
    /// </summary>
    private static string Number (float value) => value.ToString("0.00", CultureInfo.InvariantCulture);
}
