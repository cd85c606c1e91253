using System;
using UnityEngine;

/// <summary>
/// The engine host: registers the scenes, loads the splash, then runs one typed command a line and
/// prints the screen after each. End of input quits.
/// </summary>
public static class Program {

	public static void Main() {
		Scenes.Register();
		Engine.LoadScene(0);
		Console.Write(Commands.Show());
		while(Commands.Run(Console.ReadLine() ?? "quit")) {
			Console.Write(Commands.Show());
		}
	}
}
