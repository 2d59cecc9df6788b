/*
 * Marks a cell taken; drag sets it on drop and clears it on pickup.
 */
using UnityEngine;

public class celda : MonoBehaviour {
	public bool ocupada;
}
