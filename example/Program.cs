using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does the engine's part and no more. Registers the scenes, loads "StartMenu" and runs
/// frames on the commands read from standard input (see README).
/// </summary>
public static class Program {

	public static int Main(string[] args) {
		Scenes.Register();
		Host.LoadScene("StartMenu");
		Host.Step();
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			Console.WriteLine("> " + line);
			if (line == "quit") {
				break;
			}
			try {
				Run(line);
			} catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
		}
		Host.Shutdown();
		return 0;
	}

	/// <summary>
	/// One command; frames run only on wait, tap, hold, drag, key and click.
	/// </summary>
	public static void Run(string line) {
		string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Length > words[0].Length ? line.Substring(words[0].Length).Trim() : "";
		switch (words[0]) {
			case "wait":
				Host.Run(Number(words[1]));
				break;
			case "click":
				if (!dfGUIManager.ClickControl(rest)) {
					Console.WriteLine("nothing to click named " + rest);
				}
				Host.Step();
				break;
			case "tap":
				Host.Tap(ScreenPoint(words));
				Host.Run(0.1f);
				break;
			case "hold":
				Host.Hold(ScreenPoint(words), Number(line.Split(' ')[3]));
				Host.Run(Number(line.Split(' ')[3]) + 0.1f);
				break;
			case "drag":
				string[] at = line.Split(' ');
				Host.Drag(new Vector2(Number(at[1]), Number(at[2])), new Vector2(Number(at[3]), Number(at[4])), 10);
				Host.Run(0.5f);
				break;
			case "key":
				Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				Host.Step();
				break;
			case "type":
				dfTextbox box = dfGUIManager.FindControl(words[1]) as dfTextbox;
				if (box == null) {
					Console.WriteLine("no textbox named " + words[1]);
					break;
				}
				// A player cannot type into a read-only box.
				if (box.ReadOnly) {
					Console.WriteLine("textbox " + words[1] + " is read-only");
					break;
				}
				box.Text = words.Length > 2 ? words[2] : "";
				Host.Step();
				break;
			case "answer":
				Reign.MessageBoxManager.Answer(words[1] == "yes");
				Host.Step();
				break;
			case "button":
				Host.ClickGuiButton = rest;
				Host.Step();
				break;
			case "show":
				foreach (string shown in Screen()) {
					Console.WriteLine(shown);
				}
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	/// <summary>
	/// What a player sees: the GUI front to back, the immediate-mode GUI, then what can be shot or hit.
	/// </summary>
	public static List<string> Screen() {
		List<string> lines = new List<string>();
		lines.Add("-- screen (" + Host.LoadedScene + ") --");
		lines.AddRange(dfGUIManager.DescribeVisible());
		foreach (string gui in Host.GuiLines) {
			lines.Add("gui: " + gui);
		}
		foreach (GameObject go in Host.SceneObjects) {
			if (!go.activeInHierarchy) {
				continue;
			}
			// A barrage balloon is hit by enemy missiles; it has no health.
			if (go.GetComponent<BarrageBalloon>() != null) {
				Vector3 b = Camera.main.WorldToScreenPoint(go.transform.position);
				lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} at {1:0} {2:0}", go.name, b.x, b.y));
				continue;
			}
			TargetObject target = go.GetComponent<TargetObject>();
			Targetable building = go.GetComponent<Targetable>();
			// A target the pool did not hand out (a boss's reactor) is in play while it is active.
			bool inPlay = target != null && !target.Destroyed && (target.IsInUse || target.PrefabName == null);
			if (!inPlay && building == null) {
				continue;
			}
			Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
			float health = target != null ? target.health : building.health.value;
			lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} at {1:0} {2:0} health {3:0.#}", go.name, p.x, p.y, health));
		}
		return lines;
	}

	private static Vector2 ScreenPoint(string[] words) {
		string rest = string.Join(" ", words, 1, words.Length - 1);
		string[] parts = rest.Split(' ');
		float x;
		if (float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)) {
			return new Vector2(x, Number(parts[1]));
		}
		foreach (GameObject go in Host.SceneObjects) {
			if (go.name == rest && go.activeInHierarchy) {
				return Camera.main.WorldToScreenPoint(go.transform.position);
			}
		}
		throw new ArgumentException("no object named " + rest);
	}

	private static float Number(string text) {
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
