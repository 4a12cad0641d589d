// Replacement for the Daikon Forge GUI library (df* types): the control base class, written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

[Flags]
public enum dfAnchorStyle {
	None = 0,
	Top = 1,
	Bottom = 2,
	Left = 4,
	Right = 8,
	CenterHorizontal = 64,
	CenterVertical = 128,
	Proportional = 256
}

/// <summary>
/// A GUI control. Controls form a tree by Transform parenting under a dfGUIManager; a control's
/// RelativePosition is its top-left corner in GUI units (y down) relative to its parent control,
/// or to the manager for a top-level control.
/// </summary>
public abstract class dfControl : MonoBehaviour {
	[SerializeField] private bool _isVisible = true;
	[SerializeField] private bool _isInteractive = true;
	[SerializeField] private float _width;
	[SerializeField] private float _height;
	[SerializeField] private Vector3 _relativePosition;
	[SerializeField] private int _zOrder;
	[SerializeField] private float _opacity = 1f;
	[SerializeField] private Color32 _color = new Color32(255, 255, 255, 255);
	[SerializeField] private dfAnchorStyle _anchor = dfAnchorStyle.Top | dfAnchorStyle.Left;

	public event MouseEventHandler Click;

	// Raised by Show and Hide when the control's own visibility changes.
	public event PropertyChangedEventHandler<bool> IsVisibleChanged;

	public bool IsVisible {
		get {
			if (!_isVisible || !enabled || !gameObject.activeInHierarchy) {
				return false;
			}
			dfControl parent = Parent;
			return parent == null || parent.IsVisible;
		}
	}

	public bool IsInteractive {
		get { return _isInteractive; }
		set { _isInteractive = value; }
	}

	public float Width {
		get { return _width; }
		set { _width = value; }
	}

	public float Height {
		get { return _height; }
		set { _height = value; }
	}

	public Vector3 RelativePosition {
		get { return _relativePosition; }
		set { _relativePosition = value; }
	}

	// The top-left corner in GUI coordinates of the manager (origin top left, y down).
	public Vector3 Position {
		get {
			dfControl parent = Parent;
			if (parent == null) {
				return _relativePosition;
			}
			return parent.Position + parent.ChildOffset() + _relativePosition;
		}
		set {
			dfControl parent = Parent;
			if (parent == null) {
				_relativePosition = value;
			} else {
				_relativePosition = value - parent.Position - parent.ChildOffset();
			}
		}
	}

	public int ZOrder {
		get { return _zOrder; }
		set { _zOrder = value; }
	}

	public float Opacity {
		get { return _opacity; }
		set { _opacity = Mathf.Clamp(value, 0f, 1f); }
	}

	public Color32 Color {
		get { return _color; }
		set { _color = value; }
	}

	public dfAnchorStyle Anchor {
		get { return _anchor; }
		set { _anchor = value; }
	}

	// The nearest control up the transform hierarchy.
	public dfControl Parent {
		get {
			Transform t = transform.parent;
			while (t != null) {
				dfControl control = t.GetComponent<dfControl>();
				if (control != null) {
					return control;
				}
				t = t.parent;
			}
			return null;
		}
	}

	public dfGUIManager GetManager() {
		Transform t = transform;
		while (t != null) {
			dfGUIManager manager = t.GetComponent<dfGUIManager>();
			if (manager != null) {
				return manager;
			}
			t = t.parent;
		}
		return null;
	}

	public void Show() {
		SetVisible(true);
	}

	public void Hide() {
		SetVisible(false);
	}

	private void SetVisible(bool value) {
		if (_isVisible == value) {
			return;
		}
		_isVisible = value;
		if (IsVisibleChanged != null) {
			IsVisibleChanged(this, value);
		}
	}

	public void AddControl(dfControl child) {
		child.transform.parent = transform;
	}

	public void BringToFront() {
		int max = int.MinValue;
		foreach (dfControl sibling in Siblings()) {
			max = Math.Max(max, sibling.ZOrder);
		}
		if (max != int.MinValue) {
			_zOrder = max + 1;
		}
	}

	public void SendToBack() {
		int min = int.MaxValue;
		foreach (dfControl sibling in Siblings()) {
			min = Math.Min(min, sibling.ZOrder);
		}
		if (min != int.MaxValue) {
			_zOrder = min - 1;
		}
	}

	public void Focus() {
		if (IsVisible && IsInteractive) {
			dfGUIManager.FocusedControl = this;
		}
	}

	protected internal virtual void OnMouseEnter(dfMouseEventArgs args) {
		dfControl parent = Parent;
		if (!args.Used && parent != null) {
			parent.OnMouseEnter(args);
		}
	}

	protected internal virtual void OnMouseDown(dfMouseEventArgs args) {
		dfControl parent = Parent;
		if (!args.Used && parent != null) {
			parent.OnMouseDown(args);
		}
	}

	protected internal virtual void OnMouseMove(dfMouseEventArgs args) {
		dfControl parent = Parent;
		if (!args.Used && parent != null) {
			parent.OnMouseMove(args);
		}
	}

	protected internal virtual void OnMouseUp(dfMouseEventArgs args) {
		dfControl parent = Parent;
		if (!args.Used && parent != null) {
			parent.OnMouseUp(args);
		}
	}

	internal void RaiseClick(dfMouseEventArgs args) {
		if (Click != null) {
			Click(this, args);
		}
	}

	// Offset added to the positions of child controls (a scrolled panel moves its children).
	internal virtual Vector3 ChildOffset() {
		return Vector3.zero;
	}

	internal bool Contains(Vector2 guiPoint) {
		Vector3 p = Position;
		return guiPoint.x >= p.x && guiPoint.x < p.x + _width && guiPoint.y >= p.y && guiPoint.y < p.y + _height;
	}

	// How DescribeVisible names this kind of control, and the text it shows after the name.
	internal abstract string Kind { get; }

	internal virtual string Describe() {
		return null;
	}

	// The other controls that share this control's parent (or its manager, at the top level).
	private List<dfControl> Siblings() {
		List<dfControl> siblings = new List<dfControl>();
		dfControl parent = Parent;
		Transform root;
		if (parent != null) {
			root = parent.transform;
		} else {
			dfGUIManager manager = GetManager();
			root = manager != null ? manager.transform : transform.parent;
		}
		if (root != null) {
			CollectChildControls(root, siblings);
		}
		siblings.Remove(this);
		return siblings;
	}

	// The controls directly under a transform: the first control met down each branch.
	internal static void CollectChildControls(Transform t, List<dfControl> into) {
		foreach (Transform child in t) {
			dfControl control = child.GetComponent<dfControl>();
			if (control != null) {
				into.Add(control);
			} else {
				CollectChildControls(child, into);
			}
		}
	}
}
