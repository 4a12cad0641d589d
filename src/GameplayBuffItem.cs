using UnityEngine;

/// <summary>
/// One row of the buff list: the power-up's name and the seconds it has left.
/// </summary>
public class GameplayBuffItem : MonoBehaviour {
	private PowerUpEffect _effect;
	private dfLabel _label;
	private int _secondsShown;

	public void Init(PowerUpEffect effect) {
		_effect = effect;
		_label = GetComponent<dfLabel>();
		effect.attachGUIObject(this);
		UpdateTimer();
	}

	public void Update() {
		if (_effect != null && _effect.secondsLeft != _secondsShown) {
			UpdateTimer();
		}
	}

	public void UpdateTimer() {
		_secondsShown = _effect.secondsLeft;
		_label.Text = _effect.powerName + " " + Mathf.Max(_secondsShown, 0) + "s";
	}

	/// <summary>
	/// Removes the on-screen timer.
	/// </summary>
	public void Remove() {
		_effect = null;
		Destroy(gameObject);
	}
}
