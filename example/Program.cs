// The host's part: what the engine's player does (pick the platform, build the first scene, step
// frames at 60 per second) and a console in place of the device, reading commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>Registers the builder of every scene the example can show.</summary>
		public static void RegisterAll () {
			RegisterStartup();
			RegisterPlatformResources();
			RegisterCourse();
			RegisterMenus();
		}

		static partial void RegisterStartup ();
		static partial void RegisterPlatformResources ();
		static partial void RegisterCourse ();
		static partial void RegisterMenus ();
	}

	public static class Program
	{
		/// <summary>The native toolkit stand-in's own entry point for --save (not one of the toolkit's).</summary>
		[DllImport("__Internal")]
		static extern void standInSaveInventoryTo (string path);

		public static int Main (string[] args) {
			RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
			int scene = 0;
			string save = null;
			for (int i = 0; i + 1 < args.Length; i += 2) {
				if (args[i] == "--platform") {
					switch (args[i + 1]) {
						case "editor": platform = RuntimePlatform.OSXEditor; break;
						case "ios": platform = RuntimePlatform.IPhonePlayer; break;
						case "android": platform = RuntimePlatform.Android; break;
						default: Console.Error.WriteLine("unknown platform " + args[i + 1]); return 2;
					}
				} else if (args[i] == "--scene") {
					scene = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
				} else if (args[i] == "--save") {
					save = args[i + 1];
				} else {
					Console.Error.WriteLine("usage: [--platform editor|ios|android] [--scene N] [--save FILE]");
					return 2;
				}
			}
			EngineHost.SetPlatform(platform);
			if (save != null && platform == RuntimePlatform.IPhonePlayer) standInSaveInventoryTo(save);
			if (save != null && platform == RuntimePlatform.Android) AndroidHost.SaveInventoryTo(save);
			Scenes.RegisterAll();
			EngineHost.LoadFirstScene(scene);
			if (scene != 0) Scenes.AddInput();
			string line;
			while ((line = Console.ReadLine()) != null) {
				List<string> words = Split(line);
				if (words.Count == 0) continue;
				try {
					if (!Run(words)) break;
				} catch (Exception e) when (e is ArgumentException || e is FormatException) {
					Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
				} catch (Exception e) {
					// A receiver's exception: logged as the engine logs a script's, and the next command goes on.
					EngineHost.LogException(e);
				}
			}
			return 0;
		}

		/// <summary>Carries out one command; false on quit.</summary>
		static bool Run (List<string> words) {
			string arg = words.Count > 1 ? words[1] : null;
			switch (words[0]) {
				case "quit":
					return false;
				case "frames":
					EngineHost.Step(int.Parse(arg, CultureInfo.InvariantCulture));
					break;
				case "press":
					EngineHost.SetKey(Key(arg), true);
					EngineHost.Step();
					EngineHost.SetKey(Key(arg), false);
					EngineHost.Step();
					break;
				case "hold":
					EngineHost.SetKey(Key(arg), true);
					EngineHost.Step();
					break;
				case "release":
					EngineHost.SetKey(Key(arg), false);
					EngineHost.Step();
					break;
				case "tap":
					Vector3 point = new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
					EngineHost.SetMouse(point, true);
					EngineHost.Step();
					EngineHost.SetMouse(point, false);
					EngineHost.Step();
					break;
				case "send":
					GameObject target = GameObject.Find(arg);
					if (target == null) Console.WriteLine("no object " + arg);
					else if (words.Count > 3) target.SendMessage(words[2], words[3]);
					else target.SendMessage(words[2]);
					break;
				case "where":
					GameObject found = GameObject.Find(arg);
					if (found == null) Console.WriteLine("where " + arg + ": not found (absent or inactive)");
					else Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "where {0}: ({1:0.00}, {2:0.00}, {3:0.00}) active {4}", arg,
						found.transform.position.x, found.transform.position.y, found.transform.position.z, found.activeInHierarchy));
					break;
				default:
					Console.WriteLine("unknown command " + words[0]);
					break;
			}
			return true;
		}

		/// <summary>Space, Escape, P, X, 1-5, Left/Right/Up/Down or any KeyCode name.</summary>
		static KeyCode Key (string name) {
			if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name;
			if (name == "Left" || name == "Right" || name == "Up" || name == "Down") name += "Arrow";
			return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		}

		/// <summary>Splits on blanks; double quotes keep a name with spaces in one word.</summary>
		static List<string> Split (string line) {
			List<string> words = new List<string>();
			int i = 0;
			while (i < line.Length) {
				if (char.IsWhiteSpace(line[i])) { i++; continue; }
				int end;
				if (line[i] == '"') {
					end = line.IndexOf('"', i + 1);
					if (end < 0) end = line.Length;
					words.Add(line.Substring(i + 1, end - i - 1));
					i = end + 1;
				} else {
					end = i;
					while (end < line.Length && !char.IsWhiteSpace(line[end])) end++;
					words.Add(line.Substring(i, end - i));
					i = end;
				}
			}
			return words;
		}
	}
}
