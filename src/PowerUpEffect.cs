using UnityEngine;

/// <summary>
/// Base class for power-ups
/// 
/// </summary>
public abstract class PowerUpEffect : MonoBehaviour
{
	/// <summary>
	/// duration of the power-up's available time in seconds.
	/// </summary>
	/// <value>The duration.</value>
	public abstract float duration { get; }

	/// <summary>
	/// value used to affect the gameplay.
	/// </summary>
	/// <value>The effect value.</value>
	public abstract float effectValue { get; }

	/// <summary>
	/// Effects that need time to wind down clear this flag, and removal waits until they set it
	/// again.
	/// </summary>
	protected bool _readyToFinish = true;

	/// <summary>
	/// length of time remaining on the powerup in seconds.
	/// </summary>
	/// <value>The seconds left.</value>
	public int secondsLeft
	{
		get
		{
			// Rounds up, so 0.2 seconds left still shows as 1.
			return (int)Mathf.Ceil(_durationLeft);
		}
	}

	private float _durationLeft;
	private bool _isActive;

	private bool _isFinishStarted;

	private PowerUpManager _powerUpManager;
	private GameplayBuffItem _guiObject;
	
	public void addDuration(float seconds)
	{
		_durationLeft += seconds;
		// Needs attachGUIObject to have run first.
		_guiObject.UpdateTimer();
	}

	public abstract string powerName { get; }

	// Use this for initialization
	public void Start()
	{
	}

	public void init(PowerUpManager powerUpManager)
	{
		_powerUpManager = powerUpManager;
		_isActive = true;
		// The timer starts at the full duration each time init is called.
		_durationLeft = duration;
	}

	public void attachGUIObject(GameplayBuffItem guiObject)
	{
		_guiObject = guiObject;
	}

	// Update is called once per frame
	public void Update()
	{
		// Time is held while a stage starts, so the power-up does not run down then.
		if (_isActive && !GameManager.instance.LevelManager.isStartingStage)
		{
			doUpdate();
			
			_durationLeft -= Time.deltaTime;
			
			// not valid until timeout
			if (_durationLeft > 0)
				return;

			// finishEffect runs only once, even if finishing takes several frames.
			if (!_isFinishStarted)
			{
				finishEffect();
				_isFinishStarted = true;
			}
			
			// wait for child effect to say it's okay to finish
			if (_readyToFinish)
			{
				// Called every frame until removed, so endPowerUpEffect must take this effect out
				// of updating.
				_powerUpManager.endPowerUpEffect(this);

				// remove the on-screen timer
				_guiObject.Remove();
			}
		}
	}


	/// <summary>
	/// allow a child effect to do per-frame checks.
	/// </summary>
	public virtual void doUpdate() {
	}

	/// <summary>
	/// Ends the effect early.
	/// (sets the time left to 0, and we never violate that...)
	/// </summary>
	public void endEffect()
	{
		// A negative remaining time also counts as finished, so this takes effect on the next
		// update.
		_durationLeft = 0.0f;
	}

	/// <summary>
	/// performs the meat of the power-up + returns true/false on if
	/// we should remove the power-up from the power-ups queue / relevant collectibles
	/// </summary>
	public virtual bool executeEffect() {
		return false;
	}
	
	/// <summary>
	/// finishs the effect.
	/// generally used to return the game to normal physics,
	/// etc.
	/// Return true if we should stop the execution of the power-up
	/// and let the internal logic continue.
	/// </summary>
	public virtual bool finishEffect() {
		return false;
	}
}
