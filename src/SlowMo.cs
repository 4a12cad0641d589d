/*
 * When executed, eases Time.timeScale to 0.4 with SmoothStep. When the duration runs out,
 * finishEffect eases it back to 1 and clears _readyToFinish, so the base Update waits until
 * doUpdate reaches the target.
 */
using UnityEngine;

public class SlowMo : PowerUpEffect
{
	#region implemented abstract members of PowerUpEffect
	public override string powerName {
		get {
			return "Slow-Mo";
		}
	}
    
	public override float duration {
		get {
			return 5f;
		}
	}
    
	public override float effectValue {
		get {
			return 0.4f;
		}
	}

	private bool _isSettingTime = false;
	private float _timeLerp;
	private float _origTimeScale;
	private float _targetTimeScale;

	#endregion

	public override void doUpdate()
	{
		base.doUpdate();

		if (_isSettingTime)
		{
			// Time.deltaTime is scaled, so the ease slows as timeScale drops.
			_timeLerp += Time.deltaTime;

			Time.timeScale = Mathf.SmoothStep(_origTimeScale, _targetTimeScale, _timeLerp);

			// SmoothStep clamps at the target once _timeLerp reaches 1; the snap keeps the value
			// exact.
			if (Mathf.Approximately(Time.timeScale, _targetTimeScale))
			{
				Time.timeScale = _targetTimeScale;
				_isSettingTime = false;
				_readyToFinish = true;
			}
		}
	}

	public override bool executeEffect()
	{
		_timeLerp = 0.0f;
		_origTimeScale = Time.timeScale;
		_targetTimeScale = effectValue;
		_isSettingTime = true;

		return true;
	}

	public override bool finishEffect()
	{
		_timeLerp = 0.0f;
		_origTimeScale = Time.timeScale;
		_targetTimeScale = 1.0f;
		_isSettingTime = true;
		_readyToFinish = false;

		return true;
	}
}
