using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the example does: its scenes, its commands and the engine's frames.
static class Play {
	public static StringWriter output = new StringWriter();

	// PlayerPrefs of the tests stay apart from the player's.
	[ModuleInitializer]
	internal static void KeepPrefsApart() {
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
	}

	public static GameController Game { get { return Find("GameController").GetComponent<GameController>(); } }
	public static GameController.GameState Current { get { return GameController.CurrentGameState; } }
	public static string Printed { get { return output.ToString(); } }

	public static void Load(int scene) {
		output = new StringWriter();
		Console.SetOut(output);
		Scenes.Register();
		Engine.LoadScene(scene);
	}

	// Scene 1 as a new player sees it: the menu, no records, sound on.
	public static void Menu() {
		PlayerPrefs.DeleteAll();
		AudioListener.volume = 1;
		Time.timeScale = 1;
		Load(1);
		Game.BroadcastMessage("StateChange", GameController.GameState.Menu);
		Run("wait 0.1");
	}

	public static void Run(params string[] commands) {
		foreach(string command in commands) {
			Commands.Run(command);
		}
	}

	public static void Frames(int count, params string[] held) {
		for(int i = 0; i < count; i++) {
			Engine.Frame(1f / 60, held);
		}
	}

	public static void Until(Func<bool> done, params string[] held) {
		for(int i = 0; !done(); i++) {
			Assert.True(i < 10000, "never happened");
			Frames(1, held);
		}
	}

	// Active objects only, as the example finds them.
	public static GameObject Find(string name) {
		return Engine.Find(name);
	}

	public static GameObject Any(string name) {
		return Engine.Scene().First(g => g.name == name);
	}

	public static string Text(string name) {
		return Find(name).GetComponent<Text>().text;
	}

	public static string Sprite(string name) {
		return Find(name).GetComponent<Image>().sprite.name;
	}

	public static void Set(string property, object value) {
		typeof(GameController).GetProperty(property).SetValue(null, value);
	}

	// A run of the given distance, with the given record stored before: time out, then the score screen.
	public static void Score(float distance, int record) {
		Menu();
		PlayerPrefs.SetInt("Record Distance", record);
		Run("press Jump");
		Set("DistanceTraveled", distance);
		Game.BroadcastMessage("StateChange", GameController.GameState.TimeOut);
		Run("wait 2.1");
	}
}
