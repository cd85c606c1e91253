// Stand-in for the Google Analytics plug-in for Unity (GoogleAnalyticsV3): the service is not here, so each
// event is printed instead of sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
		Debug.Log("GoogleAnalyticsV3.LogEvent: " + eventCategory + ", " + eventAction + ", " + eventLabel + ", " + value);
	}
}
