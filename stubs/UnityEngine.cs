// A plain stand-in for the Unity engine, which can't be had here: only the members that src/ and the
// host's example call, behaving as Unity documents them, and the frame loop a host runs (Engine.Frame).
// No physics, no rendering, no audio output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        public static implicit operator bool (Object o) => o is not null && !o.destroyed;

        /// <summary>
        /// Takes effect at once here, while Unity delays destruction until after the current
        /// frame's update loop.
        /// </summary>
        public static void Destroy (Object o) {
            o.destroyed = true;
            if (o is GameObject go) {
                Engine.objects.Remove(go);
                go.components.ForEach(c => c.destroyed = true);
                go.transform.children.ForEach(c => Destroy(c.gameObject));
            } else {
                ((Component) o).gameObject.components.Remove((Component) o);
            }
        }

        public static void DontDestroyOnLoad (Object target) => ((target as Component)?.gameObject ?? (GameObject) target).kept = true;
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject (string name) {
            this.name = name;
            this.transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag; no OnEnable or OnDisable runs, as Unity would call.
        /// </summary>
        public void SetActive (bool value) => this.activeSelf = value;
        public T GetComponent<T> () where T : Component => this.components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Awake runs at once here even on an inactive object; Unity calls it only once the object
        /// is active.
        /// </summary>
        public T AddComponent<T> () where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            this.components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public void SendMessage (string methodName, object value = null) {
            bool received = false;
            foreach (MonoBehaviour behaviour in this.components.OfType<MonoBehaviour>().ToList()) {
                received |= behaviour.Call(methodName, value);
            }
            if (!received) {
                Console.WriteLine("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find (string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        /// <summary>
        /// An unknown tag gives an empty array here; Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag (string tag) => Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => this.gameObject.transform;
        public T GetComponent<T> () where T : Component => this.gameObject.GetComponent<T>();
    }

    public class Transform : Component {
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 eulerAngles;

        public Transform parent {
            get => this.parentTransform;
            set {
                Vector3 worldPosition = this.position;
                this.parentTransform?.children.Remove(this);
                this.parentTransform = value;
                value?.children.Add(this);
                this.position = worldPosition;
            }
        }

        public Vector3 position {
            // Adds the parent's position only; Unity also applies the parent's rotation and scale.
            get => this.parent == null ? this.localPosition : this.parent.position + this.localPosition;
            set => this.localPosition = this.parent == null ? value : value - this.parent.position;
        }

        public int childCount => this.children.Count;
        public Transform GetChild (int index) => this.children[index];
        public Transform Find (string name) => this.children.FirstOrDefault(c => c.gameObject.name == name);
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        public void StartCoroutine (IEnumerator routine) {
            if (routine.MoveNext()) {
                Engine.coroutines.Add((this, routine));
            }
        }

        internal bool Call (string methodName, object value = null) {
            MethodInfo method = this.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ParameterInfo[] parameters = method?.GetParameters();
            if (method == null || parameters.Length > 1 || parameters.Length == 1 && !parameters[0].ParameterType.IsInstanceOfType(value)) {
                return false;
            }
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, parameters.Length == 0 ? null : new[] { value }, null);
            return true;
        }
    }

    /// <summary>
    /// The host's one call into the engine: one frame of 1/60 s.
    /// </summary>
    public static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

        public static void Frame () {
            SceneManager.LoadPending();
            var routines = coroutines.ToList();
            var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours) {
                if (behaviour && !behaviour.started) {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (string message in new[] { "FixedUpdate", "Update" }) {
                behaviours.ForEach(b => { if (b) b.Call(message); });
            }
            foreach (var coroutine in routines) {
                // Every yield waits one frame here, whatever is yielded; Unity honours
                // WaitForSeconds and similar instructions.
                if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy || !coroutine.routine.MoveNext()) {
                    coroutines.Remove(coroutine);
                }
            }
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3 (float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString () => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", this.x, this.y, this.z);
    }

    public class Camera : Behaviour {
        public float orthographicSize = 5;
    }

    public class Collider : Component { }

    public static class Time {
        /// <summary>
        /// Fixed at a sixtieth of a second; Unity's is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
    }

    public static class Input {
        /// <summary>
        /// A settable field so the host can place the pointer; in Unity it is read-only.
        /// </summary>
        public static Vector3 mousePosition;
    }

    public static class Screen {
        public static int sleepTimeout;
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Kept in memory only, so nothing survives the process, whereas Unity writes preferences
        /// to disk.
        /// </summary>
        private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt (string key, int defaultValue = 0) => prefs.TryGetValue(key, out object value) && value is int number ? number : defaultValue;
        public static void SetInt (string key, int value) => prefs[key] = value;
        public static string GetString (string key, string defaultValue = "") => prefs.TryGetValue(key, out object value) && value is string text ? text : defaultValue;
        public static void SetString (string key, string value) => prefs[key] = value;
        public static bool HasKey (string key) => prefs.ContainsKey(key);
        public static void DeleteAll () => prefs.Clear();
    }

    /// <summary>
    /// Three members only, where Unity lists many languages, so French and other cultures give
    /// Unknown.
    /// </summary>
    public enum SystemLanguage { English, Spanish, Unknown }

    public static class Application {
        public static event Action quitting;

        public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch {
            "es" => SystemLanguage.Spanish,
            "en" => SystemLanguage.English,
            _ => SystemLanguage.Unknown
        };

        /// <summary>
        /// Only raises quitting; Unity also ends the player.
        /// </summary>
        public static void Quit () => quitting?.Invoke();
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Stays playing until Stop, as no clip has a length; Unity's stops when the clip ends.
        /// </summary>
        public void Play () => this.isPlaying = this.clip;
        public void Stop () => this.isPlaying = false;
    }

    public class Animator : Behaviour {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool (string name, bool value) => this.parameters[name] = value;
        public bool GetBool (string name) => this.parameters.TryGetValue(name, out bool value) && value;
    }

    public class CanvasGroup : Behaviour {
        public float alpha = 1;
    }

    public class CanvasRenderer : Component {
        private float alpha = 1;

        public void SetAlpha (float alpha) => this.alpha = alpha;
        public float GetAlpha () => this.alpha;
    }

    public class TextMesh : Component {
        public string text;
    }

    public static class DynamicGI {
        public static void UpdateEnvironment () { }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text;
    }

    public class Button : Behaviour {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }

        /// <summary>
        /// Objects kept by DontDestroyOnLoad belong to no scene.
        /// </summary>
        public void GetRootGameObjects (List<GameObject> rootGameObjects) {
            rootGameObjects.AddRange(Engine.objects.Where(o => o.transform.parent == null && !o.kept));
        }
    }

    public static class SceneManager {
        private static string activeScene, pendingScene;
        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene () => new Scene { name = activeScene };

        /// <summary>
        /// As in Unity, the load happens at the start of the next frame.
        /// </summary>
        public static void LoadScene (string sceneName) => pendingScene = sceneName;

        internal static void LoadPending () {
            if (pendingScene == null) {
                return;
            }
            var roots = new List<GameObject>();
            GetActiveScene().GetRootGameObjects(roots);
            roots.ForEach(Object.Destroy);
            activeScene = pendingScene;
            pendingScene = null;
            sceneLoaded?.Invoke(GetActiveScene());
        }
    }
}
