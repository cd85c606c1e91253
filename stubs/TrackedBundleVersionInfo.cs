// Stand-in for the runtime class of the bundle-version tracking tool that generated src/TrackedBundleVersion.cs.
public class TrackedBundleVersionInfo {
	public readonly string version;

	public TrackedBundleVersionInfo(string version, int code) {
		this.version = version;
	}
}
