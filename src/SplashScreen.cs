/*
 * Loads scene index 1 after three seconds, or sooner on mouse-button release.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {

	void Start () {
		Invoke("NextScene", 3f);
	}

	void NextScene() {
		Application.LoadLevel(1);
	}

	void Update() {
		if(Input.GetMouseButtonUp(0)) {
			NextScene();
		}
	}
}
