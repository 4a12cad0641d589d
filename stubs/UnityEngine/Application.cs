// Stand-in for the Unity engine's Application, Debug and Resources (UnityEngine): scene loading, quit, data folder, console log and host-registered resources, written for this project.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Application {
		public static string dataPath {
			get {
				string path = Environment.GetEnvironmentVariable("GAME_DATA");
				if (string.IsNullOrEmpty(path)) {
					path = Path.Combine(Directory.GetCurrentDirectory(), "data");
				}
				path = Path.GetFullPath(path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// The level is loaded at the end of the frame.
		public static void LoadLevel(string name) {
			Engine.PendingLevel = name;
		}

		public static void Quit() {
			Host.QuitRequested = true;
		}
	}

	public static class Debug {
		public static bool isDebugBuild {
			get { return Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD") == "1"; }
		}

		public static void Log(object message) {
			Console.Out.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.Out.WriteLine("Warning: " + message);
		}
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

		public static Object Load(string path) {
			return Assets.TryGetValue(path, out Object asset) ? asset : null;
		}
	}
}
