// Stand-in for the Unity engine's Input (UnityEngine): touches, mouse position and keys fed by the host, written for this project.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None = 0,
		Escape = 27,
		F9 = 290
	}

	public enum TouchPhase {
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	/// <summary>
	/// Only the phase is readable here, while Unity's Touch also exposes position, fingerId and
	/// other fields.
	/// </summary>
	public struct Touch {
		internal TouchPhase _phase;
		internal Vector2 _position;

		public TouchPhase phase {
			get { return _phase; }
		}
	}

	public static class Input {
		static readonly Queue<Touch?> _script = new Queue<Touch?>();
		static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
		static readonly List<Touch> _touches = new List<Touch>();
		static Vector3 _mousePosition;

		public static int touchCount {
			get { return _touches.Count; }
		}

		public static Touch GetTouch(int index) {
			return _touches[index];
		}

		/// <summary>
		/// This is set only from scripted touches here, while Unity tracks the real mouse.
		/// </summary>
		public static Vector3 mousePosition {
			get { return _mousePosition; }
		}

		public static bool GetKeyDown(KeyCode key) {
			return _down.Contains(key);
		}

		internal static void QueueTouch(TouchPhase phase, Vector2 point) {
			_script.Enqueue(new Touch { _phase = phase, _position = point });
		}

		internal static void QueueKey(KeyCode key) {
			_pressed.Add(key);
		}

		internal static void BeginFrame() {
			_down.Clear();
			_down.UnionWith(_pressed);
			_pressed.Clear();
			_touches.Clear();
			if (_script.Count > 0) {
				Touch? t = _script.Dequeue();
				if (t.HasValue) {
					_touches.Add(t.Value);
					_mousePosition = new Vector3(t.Value._position.x, t.Value._position.y, 0f);
				}
			}
		}

		internal static void Reset() {
			_script.Clear();
			_pressed.Clear();
			_down.Clear();
			_touches.Clear();
			_mousePosition = Vector3.zero;
		}
	}
}
