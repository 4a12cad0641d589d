using UnityEngine;

/// <summary>
/// A label that takes clicks only while ClickEnabled is set and this component is enabled. The
/// label's clicks are passed on through Click; while clicks are off the label is not interactive,
/// so its own Click bindings stay quiet too.
/// </summary>
public class LabelClickable : MonoBehaviour {
	private bool _clickEnabled = true;
	private dfControl _control;

	public event MouseEventHandler Click;

	public bool ClickEnabled {
		get { return _clickEnabled; }
		set {
			_clickEnabled = value;
			Apply(enabled);
		}
	}

	public void Awake() {
		_control = GetComponent<dfControl>();
		if (_control != null) {
			_control.Click += OnControlClick;
		}
	}

	public void OnEnable() {
		Apply(true);
	}

	public void OnDisable() {
		Apply(false);
	}

	public void OnDestroy() {
		if (_control != null) {
			_control.Click -= OnControlClick;
		}
	}

	void OnControlClick(dfControl control, dfMouseEventArgs args) {
		if (_clickEnabled && enabled && Click != null) {
			Click(control, args);
		}
	}

	void Apply(bool componentEnabled) {
		if (_control == null) {
			_control = GetComponent<dfControl>();
		}
		if (_control != null) {
			_control.IsInteractive = _clickEnabled && componentEnabled;
		}
	}
}
