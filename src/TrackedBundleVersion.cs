/// <summary>
/// Holds a fixed application identifier and a static entry for each tracked release, each pairing a
/// version string with an index that rises from 0 to 5. Each new instance fills its history list
/// with the first five static entries and then its own current entry, a separate object that
/// repeats the last release's string and index.
/// </summary>
public class TrackedBundleVersion {

	public static readonly string bundleIdentifier = "com.synelio.ookkorally";
	public static readonly TrackedBundleVersionInfo Version_0_9_3 = new TrackedBundleVersionInfo("0.9.3", 0);
	public static readonly TrackedBundleVersionInfo Version_0_9_4 = new TrackedBundleVersionInfo("0.9.4", 1);
	public static readonly TrackedBundleVersionInfo Version_0_9_5 = new TrackedBundleVersionInfo("0.9.5", 2);
	public static readonly TrackedBundleVersionInfo Version_1_0_0 = new TrackedBundleVersionInfo("1.0.0", 3);
	public static readonly TrackedBundleVersionInfo Version_1_1_0 = new TrackedBundleVersionInfo("1.1.0", 4);
	public static readonly TrackedBundleVersionInfo Version_1_1_1 = new TrackedBundleVersionInfo("1.1.1", 5);

	public System.Collections.ArrayList history = new System.Collections.ArrayList();
	public TrackedBundleVersionInfo current = new TrackedBundleVersionInfo("1.1.1", 5);

	public TrackedBundleVersion() {
		history.Add(Version_0_9_3);
		history.Add(Version_0_9_4);
		history.Add(Version_0_9_5);
		history.Add(Version_1_0_0);
		history.Add(Version_1_1_0);
		history.Add(current);
	}
}
