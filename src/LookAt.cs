/*
 * Turns this object to face coche each frame while MainMenu.hePulsado is set.
 */
using UnityEngine;

public class LookAt : MonoBehaviour {

	public Transform coche;
	void Update () {
		if (MainMenu.hePulsado)
			transform.LookAt (coche);
	}
}
