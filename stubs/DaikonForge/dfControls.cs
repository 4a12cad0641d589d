// Replacement for the Daikon Forge GUI library (df* types): the kinds of controls, written for this project.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class dfPanel : dfControl {
	internal override string Kind {
		get { return "panel"; }
	}
}

public class dfSprite : dfControl {
	[SerializeField] private string _spriteName = "";

	public string SpriteName {
		get { return _spriteName; }
		set { _spriteName = value ?? ""; }
	}

	internal override string Kind {
		get { return "sprite"; }
	}
}

// Text is kept as given, markup ([sprite "name"], [color x]...[/color]) included.
public class dfLabel : dfControl {
	[SerializeField] private string _text = "";
	[SerializeField] private float _textScale = 1f;
	[SerializeField] private Color32 _bottomColor = new Color32(255, 255, 255, 255);
	[SerializeField] private Color32 _outlineColor = new Color32(0, 0, 0, 255);
	[SerializeField] private Color32 _shadowColor = new Color32(0, 0, 0, 255);
	[SerializeField] private int _outlineSize;

	public string Text {
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public float TextScale {
		get { return _textScale; }
		set { _textScale = value; }
	}

	public Color32 BottomColor {
		get { return _bottomColor; }
		set { _bottomColor = value; }
	}

	public Color32 OutlineColor {
		get { return _outlineColor; }
		set { _outlineColor = value; }
	}

	public Color32 ShadowColor {
		get { return _shadowColor; }
		set { _shadowColor = value; }
	}

	public int OutlineSize {
		get { return _outlineSize; }
		set { _outlineSize = value; }
	}

	internal override string Kind {
		get { return "label"; }
	}

	internal override string Describe() {
		return _text;
	}
}

public class dfTextbox : dfControl {
	[SerializeField] private string _text = "";
	[SerializeField] private bool _readOnly;

	// Raised by the Text setter whenever the text changes.
	public event PropertyChangedEventHandler<string> TextChanged;

	public string Text {
		get { return _text; }
		set {
			string text = value ?? "";
			if (text == _text) {
				return;
			}
			_text = text;
			if (TextChanged != null) {
				TextChanged(this, text);
			}
		}
	}

	public bool ReadOnly {
		get { return _readOnly; }
		set { _readOnly = value; }
	}

	internal override string Kind {
		get { return "textbox"; }
	}

	internal override string Describe() {
		return _text;
	}
}

public class dfProgressBar : dfControl {
	[SerializeField] private float _value;
	[SerializeField] private float _maxValue = 1f;

	// Kept between 0 and MaxValue.
	public float Value {
		get { return _value; }
		set { _value = Mathf.Clamp(value, 0f, Mathf.Max(0f, _maxValue)); }
	}

	public float MaxValue {
		get { return _maxValue; }
		set {
			_maxValue = value;
			Value = _value;
		}
	}

	internal override string Kind {
		get { return "progress bar"; }
	}

	internal override string Describe() {
		return _value.ToString("0.##", CultureInfo.InvariantCulture) + "/" + _maxValue.ToString("0.##", CultureInfo.InvariantCulture);
	}
}

// A row of a virtual list: bound to one item of the backing list.
public interface IDFVirtualScrollingTile {
	int VirtualScrollItemIndex { get; set; }

	void OnScrollPanelItemVirtualize(object backingListItem);

	dfPanel GetDfPanel();
}

/// <summary>
/// A panel whose children move by -ScrollPosition. Dragging (mouse or touch) is handled by
/// subclasses through the mouse handlers; momentum keeps the scroll going after release and
/// fades out. With AutoLayout the child controls are placed one under another each frame.
/// </summary>
public class dfScrollPanel : dfControl {
	private const float MomentumDecay = 0.9f;

	[SerializeField] private Vector2 _scrollPosition;
	[SerializeField] private bool _autoLayout;

	protected bool isMouseDown;
	protected Vector2 scrollMomentum;

	private List<dfControl> _virtualRows = new List<dfControl>();

	// Kept between zero and the extent of the child controls beyond the panel's size.
	public Vector2 ScrollPosition {
		get { return _scrollPosition; }
		set {
			Vector2 max = MaxScroll();
			_scrollPosition = new Vector2(Mathf.Clamp(value.x, 0f, max.x), Mathf.Clamp(value.y, 0f, max.y));
		}
	}

	// A vertical flow: the child controls top to bottom in ZOrder order, from the panel's top left.
	public bool AutoLayout {
		get { return _autoLayout; }
		set { _autoLayout = value; }
	}

	/// <summary>
	/// Makes one row per item of the backing list: a copy of the row template under this panel,
	/// stacked top to bottom, named "template name_index", bound through its IDFVirtualScrollingTile.
	/// Rows from an earlier call are removed. A template that sits under this panel is hidden.
	/// </summary>
	public void Virtualize<T>(IList<T> backingList, dfPanel rowTemplate) {
		foreach (dfControl old in _virtualRows) {
			if (old != null) {
				old.Hide();
				Destroy(old.gameObject);
			}
		}
		_virtualRows.Clear();

		float y = 0f;
		for (int i = 0; i < backingList.Count; i++) {
			GameObject copy = (GameObject)Instantiate(rowTemplate.gameObject);
			copy.name = rowTemplate.gameObject.name + "_" + i;
			if (!copy.activeSelf) {
				copy.SetActive(true);
			}
			dfPanel row = copy.GetComponent<dfPanel>();
			AddControl(row);
			row.RelativePosition = new Vector3(0f, y, 0f);
			row.ZOrder = i;
			row.Show();
			_virtualRows.Add(row);

			IDFVirtualScrollingTile tile = FindTile(copy);
			if (tile != null) {
				tile.VirtualScrollItemIndex = i;
				tile.OnScrollPanelItemVirtualize(backingList[i]);
			}
			y += row.Height;
		}

		if (IsUnderThis(rowTemplate.transform)) {
			rowTemplate.Hide();
		}
		ScrollPosition = _scrollPosition;
	}

	public void Update() {
		if (_autoLayout) {
			ArrangeChildren();
		}
		if (isMouseDown) {
			return;
		}
		if (scrollMomentum.magnitude < 0.1f) {
			scrollMomentum = Vector2.zero;
			return;
		}
		ScrollPosition = ScrollPosition + scrollMomentum;
		scrollMomentum = new Vector2(scrollMomentum.x * MomentumDecay, scrollMomentum.y * MomentumDecay);
	}

	protected internal override void OnMouseDown(dfMouseEventArgs args) {
		isMouseDown = true;
		scrollMomentum = Vector2.zero;
		base.OnMouseDown(args);
	}

	protected internal override void OnMouseUp(dfMouseEventArgs args) {
		isMouseDown = false;
		base.OnMouseUp(args);
	}

	internal override string Kind {
		get { return "scroll panel"; }
	}

	internal override Vector3 ChildOffset() {
		return new Vector3(-_scrollPosition.x, -_scrollPosition.y, 0f);
	}

	private void ArrangeChildren() {
		List<dfControl> children = new List<dfControl>();
		CollectChildControls(transform, children);
		float y = 0f;
		foreach (dfControl child in children.Where(c => c != null).OrderBy(c => c.ZOrder)) {
			child.RelativePosition = new Vector3(0f, y, 0f);
			y += child.Height;
		}
	}

	private Vector2 MaxScroll() {
		List<dfControl> children = new List<dfControl>();
		CollectChildControls(transform, children);
		float right = 0f;
		float bottom = 0f;
		foreach (dfControl child in children) {
			if (child == null) {
				continue;
			}
			right = Mathf.Max(right, child.RelativePosition.x + child.Width);
			bottom = Mathf.Max(bottom, child.RelativePosition.y + child.Height);
		}
		return new Vector2(Mathf.Max(0f, right - Width), Mathf.Max(0f, bottom - Height));
	}

	private bool IsUnderThis(Transform t) {
		for (Transform p = t.parent; p != null; p = p.parent) {
			if (p == transform) {
				return true;
			}
		}
		return false;
	}

	private static IDFVirtualScrollingTile FindTile(GameObject row) {
		foreach (MonoBehaviour behaviour in row.transform.GetComponentsInChildren<MonoBehaviour>()) {
			IDFVirtualScrollingTile tile = behaviour as IDFVirtualScrollingTile;
			if (tile != null) {
				return tile;
			}
		}
		return null;
	}
}
