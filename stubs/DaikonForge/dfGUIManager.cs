// Replacement for the Daikon Forge GUI library (df* types): the GUI root, its hit testing and input, written for this project.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Root of a GUI: the controls under its transform. GUI coordinates have their origin at the top
/// left, y down, and span FixedWidth x FixedHeight over the whole screen. Each frame the first
/// touch is passed to the control under it (down, move, up), and a touch that begins and ends on
/// the same control clicks it.
/// </summary>
public class dfGUIManager : MonoBehaviour {
	[SerializeField] private int _fixedWidth = 1024;
	[SerializeField] private int _fixedHeight = 768;
	[SerializeField] private Camera _renderCamera;

	internal static dfControl FocusedControl;

	private dfControl _pressed;
	private bool _pressUsed;

	public int FixedWidth {
		get { return _fixedWidth; }
		set { _fixedWidth = value; }
	}

	public int FixedHeight {
		get { return _fixedHeight; }
		set { _fixedHeight = value; }
	}

	// The camera set for the GUI, else the main camera.
	public Camera RenderCamera {
		get { return _renderCamera != null ? _renderCamera : Camera.main; }
		set { _renderCamera = value; }
	}

	public Vector2 GetScreenSize() {
		return new Vector2(_fixedWidth, _fixedHeight);
	}

	// A screen point (pixels, origin bottom left) to a GUI point (origin top left, y down).
	public Vector2 ScreenToGui(Vector2 position) {
		float x = position.x * _fixedWidth / Screen.width;
		float y = (Screen.height - position.y) * _fixedHeight / Screen.height;
		return new Vector2(x, y);
	}

	private Vector2 GuiToScreen(Vector2 position) {
		return new Vector2(position.x * Screen.width / _fixedWidth, Screen.height - position.y * Screen.height / _fixedHeight);
	}

	// The front-most visible interactive control whose rectangle holds the screen point, or null:
	// a control that takes no input is passed over, so the point reaches what lies under it, and so
	// is one where a scroll panel it lies in clips it away.
	public dfControl HitTest(Vector2 screenPosition) {
		Vector2 gui = ScreenToGui(screenPosition);
		foreach (dfControl control in FrontToBack(true)) {
			if (control.IsInteractive && control.Contains(gui) && !Clipped(control, gui)) {
				return control;
			}
		}
		return null;
	}

	private static bool Clipped(dfControl control, Vector2 gui) {
		for (dfControl parent = control.Parent; parent != null; parent = parent.Parent) {
			if (parent is dfScrollPanel && !parent.Contains(gui)) {
				return true;
			}
		}
		return false;
	}

	public void AddControl(dfControl child) {
		child.transform.parent = transform;
	}

	public void Update() {
		if (Input.touchCount == 0) {
			return;
		}
		Touch touch = Input.GetTouch(0);
		Vector2 screen = Input.mousePosition;

		if (touch.phase == TouchPhase.Began) {
			_pressed = HitTest(screen);
			_pressUsed = false;
			if (_pressed != null) {
				_pressed.OnMouseEnter(new dfTouchEventArgs(_pressed, screen));
				_pressed.OnMouseDown(new dfTouchEventArgs(_pressed, screen));
			}
		} else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
			if (_pressed != null) {
				dfTouchEventArgs args = new dfTouchEventArgs(_pressed, screen);
				_pressed.OnMouseMove(args);
				_pressUsed |= args.Used;
			}
		} else if (touch.phase == TouchPhase.Ended) {
			dfControl pressed = _pressed;
			_pressed = null;
			if (pressed == null) {
				return;
			}
			dfTouchEventArgs args = new dfTouchEventArgs(pressed, screen);
			pressed.OnMouseUp(args);
			if (!_pressUsed && !args.Used && pressed.IsInteractive && HitTest(screen) == pressed) {
				pressed.RaiseClick(new dfTouchEventArgs(pressed, screen));
			}
		}
	}

	/// <summary>
	/// Clicks the front-most visible control with this GameObject name, if it is interactive.
	/// Returns whether a control took the click. A name such as "Row_2/Title" names a control
	/// through its parents (see NameMatches).
	/// </summary>
	// A name no control has is matched against the labels' text, as a player reads the screen.
	public static bool ClickControl(string name) {
		bool byText = FindControl(name) == null;
		foreach (dfGUIManager manager in Managers()) {
			foreach (dfControl control in manager.FrontToBack(true)) {
				if (byText ? !(control is dfLabel && ((dfLabel)control).Text == name) : !NameMatches(control, name)) {
					continue;
				}
				if (!control.IsInteractive) {
					return false;
				}
				Vector3 p = control.Position;
				control.RaiseClick(new dfMouseEventArgs(control, manager.GuiToScreen(new Vector2(p.x + control.Width / 2, p.y + control.Height / 2))));
				return true;
			}
		}
		return false;
	}

	// One line per visible control, front to back: "name (kind)" and ": text" where the kind shows one.
	public static List<string> DescribeVisible() {
		List<string> lines = new List<string>();
		foreach (dfGUIManager manager in Managers()) {
			foreach (dfControl control in manager.FrontToBack(true)) {
				string line = control.gameObject.name + " (" + control.Kind + ")";
				string text = control.Describe();
				if (!string.IsNullOrEmpty(text)) {
					line += ": " + text;
				}
				lines.Add(line);
			}
		}
		return lines;
	}

	// The front-most visible control with this GameObject name (or path), else a hidden one, else null.
	public static dfControl FindControl(string name) {
		List<dfGUIManager> managers = Managers();
		foreach (bool visibleOnly in new[] { true, false }) {
			foreach (dfGUIManager manager in managers) {
				foreach (dfControl control in manager.FrontToBack(visibleOnly)) {
					if (NameMatches(control, name)) {
						return control;
					}
				}
			}
		}
		return null;
	}

	// The control's GameObject name, or "A/B/C": C is the control's name and A, B those of the
	// GameObjects right above it, so that rows made from one template can be told apart.
	private static bool NameMatches(dfControl control, string name) {
		if (control.gameObject.name == name) {
			return true;
		}
		if (name.IndexOf('/') < 0) {
			return false;
		}
		string[] parts = name.Split('/');
		Transform t = control.transform;
		for (int i = parts.Length - 1; i >= 0; i--) {
			if (t == null || t.gameObject.name != parts[i]) {
				return false;
			}
			t = t.parent;
		}
		return true;
	}

	private static List<dfGUIManager> Managers() {
		return FindObjectsOfType<dfGUIManager>().Where(m => m != null && m.enabled && m.gameObject.activeInHierarchy).ToList();
	}

	// Every control under this manager, the front-most first: later siblings (by ZOrder, then
	// by order under the parent) are in front of earlier ones, and children in front of their parent.
	private List<dfControl> FrontToBack(bool visibleOnly) {
		List<dfControl> drawn = new List<dfControl>();
		AddInDrawOrder(transform, drawn, visibleOnly);
		drawn.Reverse();
		return drawn;
	}

	private static void AddInDrawOrder(Transform t, List<dfControl> into, bool visibleOnly) {
		List<dfControl> children = new List<dfControl>();
		dfControl.CollectChildControls(t, children);
		foreach (dfControl control in children.OrderBy(c => c.ZOrder)) {
			if (control == null || (visibleOnly && !control.IsVisible)) {
				continue;
			}
			into.Add(control);
			AddInDrawOrder(control.transform, into, visibleOnly);
		}
	}
}
