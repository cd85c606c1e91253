using UnityEngine;

public class AudioSwitcher : MonoBehaviour {

	static float initVolume;

	bool audioOn = true;

	/// <summary>
	/// A missing "Audio" key counts as on. initVolume is taken first, unless a previous scene muted the
	/// listener, so that turning audio back on restores it.
	/// </summary>
	void Start() {
		Synelio.Log("AudioSwitcher start. HasKey: " + PlayerPrefs.HasKey("Audio"));
		if(AudioListener.volume > 0f) {
			initVolume = AudioListener.volume;
		}
		if(PlayerPrefs.HasKey("Audio") && PlayerPrefs.GetInt("Audio") == 0) {
			SetAudio(false);
		}
	}

	public void SetAudio(bool audioStatus) {
		Synelio.Log("Set audio: " + audioStatus);

		// Stores the choice in PlayerPrefs and updates every icon below this object.
		if(audioStatus) {
			AudioListener.volume = initVolume;
			PlayerPrefs.SetInt("Audio", 1);
			audioOn = true;
			BroadcastMessage("SetAudioIcon", true);
		}
		else {
			AudioListener.volume = 0f;
			PlayerPrefs.SetInt("Audio", 0);
			audioOn = false;
			BroadcastMessage("SetAudioIcon", false);
		}
	}

	public void SwitchAudio() {
		SetAudio(!audioOn);
	}

	void GetAudioStatus() {
		BroadcastMessage("SetAudioIcon", audioOn);
	}
}
