/*
 * Activate runs the subclass Effect only once the cooldown has elapsed and disables the registered
 * button; Update counts down, reports progress and re-enables the button.
 */
using UnityEngine;

public abstract class ActivatePower : MonoBehaviour
{
	public float CooldownLeft { get; protected set; }
	
	public float Cooldown;

	protected GameplaySideButton _activateButton;

	public virtual void Start()
	{
		CooldownLeft = 0;
	}

	public virtual void Update()
	{
		if (CooldownLeft > 0)
		{
			CooldownLeft -= Time.deltaTime;
			// Remaining fraction of the cooldown, e.g. Cooldown 10 with 6 seconds left gives 0.6;
			// RegisterButton must have run before this point.
			_activateButton.SetProgress(CooldownLeft / Cooldown);

			if (CooldownLeft <= 0)
			{
				_activateButton.SetActive(true);
			}
		}
	}

	public void RegisterButton(GameplaySideButton button)
	{
		_activateButton = button;
	}

	public void Activate()
	{
		if (CooldownLeft <= 0)
		{
			_activateButton.SetActive(false);
			CooldownLeft = Cooldown;
			Effect();
		}
	}

	public abstract void Effect();

	public abstract bool Available { get; }
}
