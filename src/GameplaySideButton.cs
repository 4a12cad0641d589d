using UnityEngine;

/// <summary>
/// The in-game button of an activated power (flak guns, restock, emergency repair). A click
/// activates the power; during the cooldown the button is off and its bar shows the time left.
/// </summary>
public class GameplaySideButton : MonoBehaviour {
	public ActivatePower Power;
	public dfProgressBar Progress;

	private dfControl _control;

	public bool Available {
		get { return Power != null && Power.Available; }
	}

	public void Awake() {
		_control = GetComponent<dfControl>();
		if (Power != null) {
			Power.RegisterButton(this);
		}
	}

	/// <summary>
	/// Only the powers bought in the shop get a button; their power is switched on here, after the
	/// shop, so that its Start reads the bought upgrade's cooldown.
	/// </summary>
	public void StartGame() {
		if (Available) {
			Power.enabled = true;
			_control.Show();
		} else {
			_control.Hide();
		}
		SetActive(true);
		SetProgress(0f);
	}

	/// <summary>
	/// Bound to the button's Click.
	/// </summary>
	public void OnClick() {
		if (Available) {
			Power.Activate();
		}
	}

	public void SetActive(bool active) {
		_control.IsInteractive = active;
	}

	/// <summary>
	/// The cooldown left as a ratio, from 1 down to 0.
	/// </summary>
	public void SetProgress(float progress) {
		if (Progress == null) {
			return;
		}
		Progress.Value = Mathf.Clamp01(progress) * Progress.MaxValue;
		if (progress > 0f) {
			Progress.Show();
		} else {
			Progress.Hide();
		}
	}
}
