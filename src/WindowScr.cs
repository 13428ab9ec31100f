/*
 * Lets a UI event destroy this window's whole GameObject.
 */
using UnityEngine;

public class WindowScr : MonoBehaviour {
	public void WindowDestroy () {
		Destroy(gameObject);
	}
}
