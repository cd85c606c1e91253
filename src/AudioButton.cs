/*
 * Shows the on or off sprite for the audio state, asking an ancestor's GetAudioStatus for the
 * current state each time it is enabled.
 */
using UnityEngine;

public class AudioButton : MonoBehaviour {

	public Sprite onSprite;
	public Sprite offSprite;

	public void SetAudioIcon(bool audioStatus) {
		if(audioStatus) {
			GetComponent<UnityEngine.UI.Image>().sprite = onSprite;
		}
		else {
			GetComponent<UnityEngine.UI.Image>().sprite = offSprite;
		}
	}

	void OnEnable() {
		SendMessageUpwards("GetAudioStatus");
	}
}
