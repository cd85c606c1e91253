/*
 * Adds a component whose Awake is empty, leaving its object untouched.
 */
using UnityEngine;

public class PlatformCheckWeb : MonoBehaviour {

	void Awake() {
	}
}
