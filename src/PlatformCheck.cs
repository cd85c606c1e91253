/*
 * Destroys its own GameObject unconditionally as soon as it wakes.
 */
using UnityEngine;

public class PlatformCheck : MonoBehaviour {

	void Awake() {
		Destroy(gameObject);
	}
}
