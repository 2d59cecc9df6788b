using UnityEngine;

public class drag : MonoBehaviour {
	public GameObject final;
	private Vector3 initialPosition;
	private Vector3 initialRotation;
	private Vector3 mouseStart;
	private Vector3 dragStart;
	private GameObject celdaActual;
	// Pointer pixels to one unit on the floor, and the most a single touch moves.
	private const float PIXELS_PER_UNIT = 50f;
	private const float TOUCH_PIXELS = 10f;

	void Start () {
		initialPosition = transform.position;
		initialRotation = transform.eulerAngles;
	}

	void OnMouseDown () {
		mouseStart = Input.mousePosition;
		dragStart = transform.position;
		liberarCelda();
	}

	void OnMouseDrag () {
		// The pointer's x moves the piece along x and its y along z.
		transform.position = new Vector3(dragStart.x + (Input.mousePosition.x - mouseStart.x) / PIXELS_PER_UNIT, dragStart.y, dragStart.z + (Input.mousePosition.y - mouseStart.y) / PIXELS_PER_UNIT);
	}

	void OnMouseUp () {
		float movedX = Input.mousePosition.x - mouseStart.x;
		float movedY = Input.mousePosition.y - mouseStart.y;
		if (movedX * movedX + movedY * movedY < TOUCH_PIXELS * TOUCH_PIXELS) {
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, (transform.eulerAngles.y + 90) % 360, transform.eulerAngles.z);
		}

		// Drops on the nearest free cell within half a unit, else goes back to where it started.
		GameObject nearest = null;
		float nearestSquared = 0.5f * 0.5f;
		foreach (GameObject celda in GameObject.FindGameObjectsWithTag("celda_construible")) {
			float x = celda.transform.position.x - transform.position.x;
			float z = celda.transform.position.z - transform.position.z;
			if (!celda.GetComponent<celda>().ocupada && x * x + z * z < nearestSquared) {
				nearest = celda;
				nearestSquared = x * x + z * z;
			}
		}
		if (nearest) {
			colocarEn(nearest);
		} else {
			transform.position = initialPosition;
		}
	}

	public void resetPieza () {
		liberarCelda();
		transform.position = initialPosition;
		transform.eulerAngles = initialRotation;
	}

	public void positionOnFinal () {
		liberarCelda();
		colocarEn(final);
	}

	private void colocarEn (GameObject celda) {
		transform.position = new Vector3(celda.transform.position.x, transform.position.y, celda.transform.position.z);
		celda.GetComponent<celda>().ocupada = true;
		celdaActual = celda;
	}

	private void liberarCelda () {
		if (celdaActual) {
			celdaActual.GetComponent<celda>().ocupada = false;
			celdaActual = null;
		}
	}
}
