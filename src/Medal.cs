/*
 * Shows one medal slot on the score screen, driven by messages that UIcontroller broadcasts to all
 * its children. Every Medal below the sender receives every call, so each method acts only when
 * the matching role flag is set. A medal with no flag ignores everything, and one with several
 * flags reacts to each of those roles. Activation toggles goToSetActive rather than this object,
 * so the component keeps receiving messages while its visuals are hidden.
 */
using UnityEngine;

public class Medal : MonoBehaviour {

	/// <summary>
	/// The role flags are hidden from the Inspector, so they hold whatever the code assigns.
	/// </summary>
	[HideInInspector] public bool isScoreMedal;
	[HideInInspector] public bool isBestMedal;
	[HideInInspector] public bool isNextMedal;
	public UnityEngine.UI.Text medalMultiplierText;
	public UnityEngine.UI.Image medalImage;
	public GameObject goToSetActive;

	public void SetScoreMedalActive(bool activate) {
		if(isScoreMedal) {
			goToSetActive.SetActive(activate);
		}
	}

	public void SetBestMedalActive(bool activate) {
		if(isBestMedal) {
			goToSetActive.SetActive(activate);
		}
	}

	public void SetNextMedalActive(bool activate) {
		if(isNextMedal) {
			goToSetActive.SetActive(activate);
		}
	}

	public void SetScoreMedalSprite(Sprite medalSprite) {
		if(isScoreMedal) {
			// medalImage is already an Image, so GetComponent returns the Image on that same
			// object.
			medalImage.GetComponent<UnityEngine.UI.Image>().sprite = medalSprite;
		}
	}

	public void SetBestMedalSprite(Sprite medalSprite) {
		if(isBestMedal) {
			medalImage.GetComponent<UnityEngine.UI.Image>().sprite = medalSprite;
		}
	}

	public void SetNextMedalSprite(Sprite medalSprite) {
		if(isNextMedal) {
			medalImage.GetComponent<UnityEngine.UI.Image>().sprite = medalSprite;
		}
	}

	public void SetScoreMedalText(string medalText) {
		// The Unity null check lets medals without a multiplier label ignore text updates,
		// including the empty string that clears the label.
		if(isScoreMedal && medalMultiplierText) {
			medalMultiplierText.text = medalText;
		}
	}

	public void SetBestMedalText(string medalText) {
		if(isBestMedal && medalMultiplierText) {
			medalMultiplierText.text = medalText;
		}
	}

	public void SetNextMedalText(string medalText) {
		if(isNextMedal && medalMultiplierText) {
			medalMultiplierText.text = medalText;
		}
	}
}
