/*
 * Reads options and playlist files from the arguments, builds the scene and lets it run for a
 * second. It then reads commands from standard input, one per line, until the input ends, and runs
 * each one against the scene or the Manager.
 */
using System;
using System.Globalization;
using System.IO;
using com.solbedex.evdeza.unity;
using UnityEngine;

/// <summary>
/// Starts the player scene as the Android app would: puts the videos into the app's playlist, builds
/// the scene, and passes on the app's messages and the user's input, read as commands.
/// </summary>
public static class Program
{
	/// <summary>
	/// The invariant culture makes "0.5" parse the same on every locale.
	/// </summary>
	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	public static void Main(string[] args)
	{
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--vr": VEUnityHelper.defaultVRMode = true; break;
				// Options that take a value read the next argument and skip over it.
				case "--default-res": VEUnityHelper.defaultResolution = int.Parse(args[++i]); break;
				case "--highest-res": VEUnityHelper.highestResolution = int.Parse(args[++i]); break;
				case "--no-hide": VEUnityHelper.canHide2DUI = false; break;
				case "--clip": MediaPlayerCtrl.clipLength = Number(args[++i]); break;
				default:
					// Any argument that is not an option is taken as a file, and its whole text
					// becomes one playlist entry.
					if (File.Exists(args[i])) VEUnityHelper.playlist.Add(File.ReadAllText(args[i]));
					else Console.Error.WriteLine("no such file: " + args[i]);
					break;
			}
		}

		var scene = PlayerScene.Build();
		scene.Wait(1);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped, so repeated spaces do no harm and a blank line is
			// skipped.
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try
			{
				Run(scene, words);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is System.Collections.Generic.KeyNotFoundException)
			{
				Console.Error.WriteLine("cannot read: " + line);
			}
		}
	}

	static void Run(PlayerScene scene, string[] words)
	{
		switch (words[0])
		{
			case "play":
				if (!File.Exists(words[1])) { Console.Error.WriteLine("no such file: " + words[1]); return; }
				Manager.instance.PlayVideo(File.ReadAllText(words[1]));
				scene.Frame();
				break;
			case "vr": Manager.instance.ToggleVRMode(words[1]); scene.Frame(); break;
			case "back": Manager.instance.BackToNativeUI(); scene.Frame(); break;
			// The rest of the line is joined back, so names with spaces work, as in "click Main
			// Camera".
			case "click": scene.Click(string.Join(' ', words, 1, words.Length - 1)); break;
			case "tap": scene.Tap(); break;
			case "drag": scene.Drag(Number(words[1]), Number(words[2])); break;
			case "look": scene.Look(Number(words[1]), Number(words[2])); break;
			case "gaze":
				// "gaze" alone clears the target; without a fraction, the centre 0.5 is used.
				if (words.Length == 1) scene.Gaze(null);
				else scene.Gaze(words[1], words.Length > 2 ? Number(words[2]) : 0.5f);
				break;
			case "trigger": scene.Trigger(); break;
			case "escape": scene.Escape(); break;
			case "wait": scene.Wait(Number(words[1])); break;
			case "show": Console.Write(scene.Show()); break;
			default: Console.Error.WriteLine("unknown command: " + words[0]); break;
		}
	}
}
