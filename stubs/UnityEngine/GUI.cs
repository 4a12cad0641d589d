// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine): GUILayout records labels and buttons for the host, written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextAnchor {
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	[Serializable]
	public class GUIStyleState {
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle {
		[SerializeField]
		GUIStyleState _normal = new GUIStyleState();
		[SerializeField]
		TextAnchor _alignment;

		public GUIStyle() {
		}

		public GUIStyle(GUIStyle other) {
			_normal.textColor = other._normal.textColor;
			_alignment = other._alignment;
		}

		public GUIStyleState normal {
			get { return _normal; }
		}

		public TextAnchor alignment {
			get { return _alignment; }
			set { _alignment = value; }
		}
	}

	public static class GUIUtility {
		public static int hotControl {
			// This is always 0 here, while in Unity it holds the id of the control being pressed
			// and is 0 only when there is none.
			get { return 0; }
		}
	}

	public static class GUILayout {
		static List<string> _lines = new List<string>();

		internal static List<string> Lines {
			get { return _lines; }
		}

		internal static void BeginPass() {
			_lines = new List<string>();
		}

		internal static void EndPass() {
			Host.ClickGuiButton = null;
		}

		public static void Label(string text, GUIStyle style) {
			_lines.Add(text);
		}

		public static bool Button(string text, GUIStyle style) {
			_lines.Add("[" + text + "]");
			if (Host.ClickGuiButton != null && Host.ClickGuiButton == text) {
				Host.ClickGuiButton = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The layout calls do nothing here, while Unity uses them to place controls.
		/// </summary>
		public static void BeginArea(Rect screenRect) {
		}

		public static void EndArea() {
		}

		public static void BeginHorizontal() {
		}

		public static void EndHorizontal() {
		}

		public static void BeginVertical() {
		}

		public static void EndVertical() {
		}

		public static void FlexibleSpace() {
		}
	}
}
