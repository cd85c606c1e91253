/*
 * Writes the current tracked bundle version string into its UI Text at start.
 */
using UnityEngine;

public class VersionText : MonoBehaviour {
	void Start () {
		TrackedBundleVersionInfo bundleVersion = new TrackedBundleVersion().current;
		GetComponent<UnityEngine.UI.Text>().text = bundleVersion.version;
	}
}
