/*
 * Turns horizontal input into a shared static pedal value, which reads zero during PreTimeOut and
 * while HUD buttons hold a positive reference count.
 */
using UnityEngine;

public class Pedal : MonoBehaviour {

	[HideInInspector] static public float value;
	[HideInInspector] static public int referenceCounter;

	void Update() {

		if(GameController.CurrentGameState == GameController.GameState.PreTimeOut) {
			if(value != 0) {
				value = 0;
			}
			return;
		}

		// A non-zero count lasts only while Horizontal is held; otherwise it is cleared here and
		// the axis is read again this frame.
		if(referenceCounter != 0 && !Input.GetButton("Horizontal")) {
			Synelio.Log("Pedal: no input horizontal, set referenceCounter to 0");
			referenceCounter = 0;
		}

		if(referenceCounter <= 0) {
			value = Input.GetAxis("Horizontal");
			referenceCounter = 0;
		}
		else if(value != 0) {
			value = 0;
		}
	}

	void DisablePedal() {
		referenceCounter++;
		Synelio.Log("Pedal: referenceCounter++ " + referenceCounter);
	}

	void EnablePedal() {
		referenceCounter--;
		// Clearing input axes on release keeps the axis from resuming at a stale smoothed value.
		Input.ResetInputAxes();
		Synelio.Log("Pedal: referenceCounter-- " + referenceCounter);
	}
}
