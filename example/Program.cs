// The example: starts the game on the engine stand-in and plays it from standard input, one
// command a line, printing the screen after each. See README.md for the commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

class Program {
	static int Main(string[] args) {
		// Takes the preferences path from the first argument, or else a fixed file in the temp
		// folder, so progress carries over between runs; the preferences are saved once input
		// ends.
		string prefs = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-playerprefs.txt");
		Scene scene = Scene.Load(prefs);
		Console.Write(scene.Screen());
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped without an echo.
			if (w.Length == 0 || w[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			// A bad name, a number that does not parse or a missing word prints an error and
			// reading goes on; any other exception ends the program.
			try {
				Run(scene, w);
				Console.Write(scene.Screen());
			} catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
				Console.WriteLine("error: " + e.Message);
			}
		}
		PlayerPrefs.Save();
		return 0;
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Run(Scene scene, string[] w) {
		switch (w[0]) {
			case "tap":
				// Two more words are a point in world units; a single word is a collider name.
				if (w.Length == 3) scene.Tap(new Vector2(F(w[1]), F(w[2])));
				else scene.Tap(w[1]);
				break;
			case "swipe": scene.Swipe(F(w[1]), F(w[2]), F(w[3])); break;
			case "click": scene.Click(w[1]); break;
			case "tilt":
				var orientations = new[] { DeviceOrientation.Portrait, DeviceOrientation.PortraitUpsideDown, DeviceOrientation.LandscapeLeft, DeviceOrientation.LandscapeRight };
				// The names match the orientations array by position.
				int i = Array.IndexOf(new[] { "portrait", "upsidedown", "left", "right" }, w[1]);
				if (i < 0) throw new ArgumentException("tilt portrait, upsidedown, left or right");
				scene.Tilt(orientations[i]);
				break;
			case "shake": scene.Shake(); break;
			case "wait": scene.Wait(F(w[1])); break;
			case "background": Host.ApplicationPause(true); break;
			case "foreground": Host.ApplicationPause(false); break;
			// Show does nothing by itself, because the screen is printed after every command.
			case "show": break;
			default: throw new ArgumentException("unknown command " + w[0]);
		}
	}
}
