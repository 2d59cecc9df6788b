/*
 * Translates the text of the attached TextMesh or UI Text once at start: the text placed in the
 * scene is a key such as "CHAPTER_1" and is replaced by its Spanish or English string. The table
 * is picked from GameManager's language, so GameManager.sharedInstance must exist before this
 * Start runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Language : MonoBehaviour {
	/// <summary>
	/// Refers to whichever of the two tables was chosen; it is not a separate copy.
	/// </summary>
	public Hashtable lang = new Hashtable();
	public Hashtable lang_es = new Hashtable();
	public Hashtable lang_en = new Hashtable();
	
	void Start () {
		// Traducciones en español
		lang_es.Add("WELCOME", "Bienvenido \n\ra");
		lang_es.Add("CHAPTER_1", "Capítulo 1");
		lang_es.Add("CHAPTER_2", "Capítulo 2");
		lang_es.Add("CHAPTER_3", "Capítulo 3");
		lang_es.Add("COMING_SOON", "Próximamente");
		lang_es.Add("TUTO_1", "Toca y arrastra la \n\rficha para encajarla \n\r¡Es muy fácil!");
		lang_es.Add("TUTO_2", "Toca rápido \n\rpara girar \n\r una ficha");
		lang_es.Add("TUTO_3", "Puedes cambiar \n\restas celdas si no \n\r te gusta su lugar");
		lang_es.Add("TUTO_4", "Fíjate \n\ren los \n\r huecos");
		lang_es.Add("TUTO_5", "Arrastra el fondo \n\rblanco para\n\rrotar la vista");
		lang_es.Add("MODAL_HINT", "¿Ver vídeo para colocar una ficha?");
		lang_es.Add("MODAL_GO_MAIN_MENU", "¿Salir al menú principal?");
		lang_es.Add("MODAL_COMPLETED", "COMPLETADO");
		lang_es.Add("MODAL_RESET_LEVEL", "¿Reiniciar nivel?");
        lang_es.Add("THE_END", "Fin\n\rMás niveles\n\rmuy pronto");

		// Traducciones en inglés
		lang_en.Add("WELCOME", "Welcome \n\rto");
		lang_en.Add("CHAPTER_1", "Chapter 1");
		lang_en.Add("CHAPTER_2", "Chapter 2");
		lang_en.Add("CHAPTER_3", "Chapter 3");
		lang_en.Add("COMING_SOON", "Coming soon");
		lang_en.Add("TUTO_1", "Touch and drag the \n\rpiece to fit it\n\rIt's very easy!");
		lang_en.Add("TUTO_2", "Single touch \n\rto rotate\n\ra piece");
		lang_en.Add("TUTO_3", "You can reposition \n\tthis cell if you \n\rdon't like its place");
		lang_en.Add("TUTO_4", "Notice \n\rif there are \n\rgaps");
		lang_en.Add("TUTO_5", "Drag on the white \n\rbackground to\n\rrotate the view");
		lang_en.Add("MODAL_HINT", "View video to auto place a piece?");
		lang_en.Add("MODAL_GO_MAIN_MENU", "Exit to main menu?");
		lang_en.Add("MODAL_COMPLETED", "COMPLETED");
		lang_en.Add("MODAL_RESET_LEVEL", "Reset level?");
        lang_en.Add("THE_END", "The end\n\rMore levels\n\rcoming soon");

		// Lenguaje de usuario
		switch (GameManager.sharedInstance.language) {
			case "Spanish":
				lang = lang_es;
			break;
			case "English":
				lang = lang_en;
			break;
			default:
				lang = lang_en;
			break;
		}

		if (gameObject.GetComponent<TextMesh>() != null) {
			// The text shown in the scene serves as the lookup key and is overwritten by its
			// translation; a key absent from the table yields null from the Hashtable indexer.
			transform.GetComponent<TextMesh>().text = (string) this.lang[transform.GetComponent<TextMesh>().text];
		}
		// Both checks run, so an object carrying both a TextMesh and a Text gets each translated.
		if (gameObject.GetComponent<Text>() != null) {
			transform.GetComponent<Text>().text = (string) this.lang[transform.GetComponent<Text>().text];
		}
	}
}
