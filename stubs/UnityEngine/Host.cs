// Stand-in for the Unity engine's player host (UnityEngine): the small API example/ and tests/ drive the engine stand-in with, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Host {
		public static float FrameTime = 1f / 30f;
		public static int ScreenWidth = 1024;
		public static int ScreenHeight = 768;
		public static string ClickGuiButton;

		// Exceptions thrown by game code called from the engine (logged, and the frame goes on).
		public static List<Exception> Errors { get; } = new List<Exception>();

		public static List<string> GuiLines {
			get { return GUILayout.Lines; }
		}

		public static bool QuitRequested { get; internal set; }

		public static IEnumerable<GameObject> SceneObjects {
			get { return Engine.SceneObjects(); }
		}

		public static string LoadedScene {
			get { return Engine.LoadedScene; }
		}

		public static void Reset() {
			Engine.Reset();
			Resources.Assets.Clear();
			Input.Reset();
			Time.Reset();
			Random.Reseed(1);
			GUILayout.BeginPass();
			ClickGuiButton = null;
			QuitRequested = false;
			Errors.Clear();
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build) {
			Engine.Scenes[name] = build;
		}

		public static void RegisterResource(string path, Object asset) {
			Resources.Assets[path] = asset;
		}

		public static GameObject Prefab(string name) {
			var go = new GameObject(name);
			go._asset = true;
			return go;
		}

		public static void LoadScene(string name) {
			Engine.LoadScene(name);
		}

		public static void Step() {
			Engine.Step();
		}

		public static void Run(float seconds) {
			int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
			for (int i = 0; i < frames && !QuitRequested; i++) {
				Engine.Step();
			}
		}

		public static void Tap(Vector2 screenPoint) {
			Input.QueueTouch(TouchPhase.Began, screenPoint);
			Input.QueueTouch(TouchPhase.Ended, screenPoint);
		}

		public static void Hold(Vector2 screenPoint, float seconds) {
			Input.QueueTouch(TouchPhase.Began, screenPoint);
			int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
			for (int i = 0; i < frames; i++) {
				Input.QueueTouch(TouchPhase.Stationary, screenPoint);
			}
			Input.QueueTouch(TouchPhase.Ended, screenPoint);
		}

		// A touch that begins at one point, moves to the other over the frames and ends there.
		public static void Drag(Vector2 from, Vector2 to, int frames) {
			Input.QueueTouch(TouchPhase.Began, from);
			for (int i = 1; i <= frames; i++) {
				Input.QueueTouch(TouchPhase.Moved, Vector3.Lerp(from, to, (float)i / frames));
			}
			Input.QueueTouch(TouchPhase.Ended, to);
		}

		public static void PressKey(KeyCode key) {
			Input.QueueKey(key);
		}

		public static void Shutdown() {
			PlayerPrefs.Save();
		}
	}
}
