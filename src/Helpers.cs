/*
 * Shared utilities: a scene loader, a fade-in coroutine for a CanvasGroup, and a depth-first
 * search by name that also reaches inactive objects, which GameObject.Find does not.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/*
 * Métodos útiles para toda la aplicación
 */
public class Helpers : MonoBehaviour {

    void Start () {
        
    }

    void Update () {
        
    }

    public void cargarEscena (string escena) {
         SceneManager.LoadScene(escena);
    }

    public IEnumerator fadeIn (GameObject fadeObject) {
		// The step is fixed from the frame time at the start, so the fade lasts about one second
		// only while frame time holds steady; at 0.02 s per frame it takes 50 frames.
		float fadeSpeed = Time.deltaTime / 1f;
        fadeObject.gameObject.GetComponent<CanvasGroup>().alpha = 0;

        for (float i = 0; i < 1; i += fadeSpeed) {
            fadeObject.gameObject.GetComponent<CanvasGroup>().alpha = i;
            yield return null;
        }
    }

    /**
     * Buscar un GameObject incluyendo inactivos
     */
    public static GameObject FindInChildrenIncludingInactive(GameObject go, string name)
    {
        // Pre-order depth-first: child i is compared, then its whole subtree is searched, before
        // child i+1, so a match deep under an earlier child wins over a later direct child.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            if (go.transform.GetChild(i).gameObject.name == name)
            {
                return go.transform.GetChild(i).gameObject;
            }

            // Recurse - Check children
            GameObject recurse = FindInChildrenIncludingInactive(go.transform.GetChild(i).gameObject, name);
            if (recurse != null)
            {
                return recurse;
            }
        }

        // Null when no descendant matches, including when go has no children; go itself is never
        // compared.
        return null;
    }

    public static GameObject FindIncludingInactive(string name)
    {

        Scene scene = SceneManager.GetActiveScene();
        List<GameObject> rootObjects = new List<GameObject>();
        // Roots come from the active scene alone, so objects in other loaded scenes, including
        // those kept by DontDestroyOnLoad, are not searched.
        scene.GetRootGameObjects(rootObjects);
        // Check all root objects
        foreach (GameObject root in rootObjects)
        {
            GameObject found = FindInChildrenIncludingInactive(root, name);
            // Root objects are not compared by name here; only their descendants are.
            if (found)
            {
                return found;
            }
        }
        return null;
    }
}
