// Stand-in for the Unity engine's static services (Screen, Input, Time, PlayerPrefs, Application, Debug)
// and attributes: only the members the game's scripts call. The page and the screen are not here, so page
// calls print one line each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public enum SendMessageOptions {
		RequireReceiver,
		DontRequireReceiver
	}

	public enum KeyCode {
		Escape
	}

	public class HideInInspector : Attribute {
	}

	public static class Screen {
		public static int width = 800;
		public static int height = 600;
	}

	// The host names what is held each frame: buttons and axes by name, keys by KeyCode, mouse buttons as Mouse0.
	public static class Input {
		static HashSet<string> held = new HashSet<string>();
		static HashSet<string> before = new HashSet<string>();
		static bool reset;

		internal static void NextFrame(IEnumerable<string> names) {
			before = held;
			held = new HashSet<string>(names);
		}

		internal static void EndFrame() {
			reset = false;
		}

		public static bool GetButton(string buttonName) {
			return !reset && held.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName) {
			return GetButton(buttonName) && !before.Contains(buttonName);
		}

		public static float GetAxis(string axisName) {
			return GetButton(axisName) ? 1 : 0;
		}

		public static bool GetKeyUp(KeyCode key) {
			return Released(key.ToString());
		}

		public static bool GetMouseButtonUp(int button) {
			return Released("Mouse" + button);
		}

		static bool Released(string name) {
			return !reset && before.Contains(name) && !held.Contains(name);
		}

		// Every axis and button reads 0 until the end of the frame.
		public static void ResetInputAxes() {
			reset = true;
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	// Kept in the user's application-data folder, read at first use and written by Save.
	public static class PlayerPrefs {
		static readonly string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Game", "PlayerPrefs.txt");
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values {
			get {
				if(values == null) {
					values = File.Exists(file)
						? File.ReadAllLines(file).Select(line => line.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
						: new Dictionary<string, int>();
				}
				return values;
			}
		}

		public static int GetInt(string key) {
			return Values.TryGetValue(key, out int value) ? value : 0;
		}

		public static void SetInt(string key, int value) {
			Values[key] = value;
		}

		public static bool HasKey(string key) {
			return Values.ContainsKey(key);
		}

		public static void DeleteAll() {
			Values.Clear();
		}

		public static void Save() {
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public static class Application {
		public static void LoadLevel(int index) {
			Engine.pendingLevel = index;
		}

		public static void Quit() {
			Console.WriteLine("Application.Quit");
		}

		public static void ExternalCall(string functionName, params object[] args) {
			Console.WriteLine("Application.ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
		}

		public static void ExternalEval(string script) {
			Console.WriteLine("Application.ExternalEval: " + script);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception) {
			Console.WriteLine("Exception: " + exception);
		}
	}
}
