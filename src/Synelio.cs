using UnityEngine;

/// <summary>
/// The studio's logging helper: every message goes to the engine's log.
/// </summary>
public static class Synelio {

	public static void Log(object message) {
		Debug.Log(message);
	}

	public static void LogWarning(object message) {
		Debug.LogWarning(message);
	}
}
