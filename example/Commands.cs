/*
 * Runs one typed line against the engine by stepping whole frames of 1/60 s and sending lifecycle
 * messages, and lists what the active UI shows. Run parses the command. Wait, hold and press all
 * go through Hold, which splits names into held inputs and active objects, taps the objects with
 * pointer events around the frames, and steps Engine.Frame. Show walks Engine.Scene and needs no
 * set call order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The typed commands, run at 60 frames a second: wait, hold, press, focus, pause and quit. Show
/// lists what is on the screen.
/// </summary>
public static class Commands {

	const float frameTime = 1f / 60;
	static readonly string[] inputs = { "Horizontal", "Jump", "Escape", "Mouse0" };

	// False once the program is to end.
	public static bool Run(string line) {
		// Empty entries are dropped, so an empty line has no first word and falls through to the
		// usage message.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch(words.FirstOrDefault()) {
		case "wait":
			Hold(Seconds(words), new string[0]);
			break;
		case "hold":
			// The words after the seconds are names: hold 0.5 Jump holds Jump for 30 frames.
			Hold(Seconds(words), words.Skip(2).ToArray());
			break;
		case "press":
			Hold(frameTime, words.Skip(1).ToArray());
			break;
		case "focus":
			// A missing or non-boolean second word throws out of Run.
			Engine.SendToAll("OnApplicationFocus", bool.Parse(words[1]));
			break;
		case "pause":
			Engine.SendToAll("OnApplicationPause", bool.Parse(words[1]));
			break;
		case "quit":
			Engine.SendToAll("OnApplicationQuit", null);
			return false;
		default:
			Console.WriteLine("Commands: wait S, hold S NAME..., press NAME..., focus true|false, pause true|false, quit");
			break;
		}
		return true;
	}

	static float Seconds(string[] words) {
		return float.Parse(words[1], CultureInfo.InvariantCulture);
	}

	// Inputs are held every frame; a UI object gets pointer down first, then pointer up and its click.
	static void Hold(float seconds, string[] names) {
		List<GameObject> pressed = new List<GameObject>();
		foreach(string name in names.Where(n => !inputs.Contains(n))) {
			GameObject target = Engine.Find(name);
			if(target) {
				pressed.Add(target);
			}
			else {
				Console.WriteLine("No active object or input named " + name);
			}
		}
		string[] held = names.Where(inputs.Contains).ToArray();
		Pointer(pressed, target => target.GetComponents<IPointerDownHandler>().ToList().ForEach(h => h.OnPointerDown(new PointerEventData())));
		// The frame count is seconds times 60, rounded, and at least one: 0.5 gives 30, while 0
		// and 0.005 give 1.
		for(int frames = Math.Max(1, (int)Math.Round(seconds / frameTime)); frames > 0; frames--) {
			Engine.Frame(frameTime, held);
		}
		// Release and click come only after all the frames, so a held object stays pressed for the
		// whole hold.
		Pointer(pressed, target => {
			target.GetComponents<IPointerUpHandler>().ToList().ForEach(h => h.OnPointerUp(new PointerEventData()));
			target.GetComponent<Button>()?.onClick.Invoke();
		});
		// One more frame with nothing held follows a press or hold; wait has no names, so it
		// advances exactly its own frames.
		if(names.Length > 0) {
			Engine.Frame(frameTime, new string[0]);
		}
	}

	/// <summary>
	/// A throwing handler is logged, and the other targets still get their event.
	/// </summary>
	static void Pointer(List<GameObject> targets, Action<GameObject> send) {
		foreach(GameObject target in targets) {
			try {
				send(target);
			}
			catch(Exception e) {
				Debug.LogException(e);
			}
		}
	}

	// Every active Text and Image, then the active buttons.
	public static string Show() {
		StringBuilder screen = new StringBuilder("== scene " + Engine.loadedLevel + ", " + Time.timeSinceLevelLoad.ToString("0.00", CultureInfo.InvariantCulture) + " s\n");
		List<string> buttons = new List<string>();
		foreach(GameObject g in Engine.Scene().Where(g => g.activeInHierarchy)) {
			Text text = g.GetComponent<Text>();
			Image image = g.GetComponent<Image>();
			if(text) {
				screen.AppendLine(g.name + ": " + text.text);
			}
			if(image) {
				screen.AppendLine(g.name + ": [" + (image.sprite ? image.sprite.name : string.Empty) + "]");
			}
			if(g.GetComponent<Button>()) {
				buttons.Add(g.name);
			}
		}
		return screen.AppendLine("buttons: " + string.Join(", ", buttons)).ToString();
	}
}
