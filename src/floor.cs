/*
 * Tilts the main camera by vertical drags on this object: pitch follows the pointer at one degree
 * per 10 pixels, clamped to 55–85 degrees, with yaw fixed at 45.
 */
using UnityEngine;

public class floor : MonoBehaviour {	
	public Camera mainCamera;
	private float initialY;

	void OnMouseDown () {		
		// Adds the pointer offset to the current pitch so the drag continues from the present
		// angle instead of jumping.
		initialY = mainCamera.transform.eulerAngles.x + Input.mousePosition.y / 10;
	}

	void OnMouseDrag () {
		float transformedY = initialY - Input.mousePosition.y / 10;
		transformedY = transformedY > 85 ? 85 : transformedY;
		transformedY = transformedY < 55 ? 55 : transformedY;

		mainCamera.transform.eulerAngles = new Vector3(transformedY, 45, 0);
	}
}
