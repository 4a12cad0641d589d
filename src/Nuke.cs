using UnityEngine;

public class Nuke : PowerUpEffect {
	#region implemented abstract members of PowerUpEffect

	public override string powerName {
		get {
			return "+1 Nuke";
		}
	}
	
	public override float duration {
		get {
			// Zero duration means the effect ends on the next update after it runs.
			return 0.0f;
		}
	}
	
	public override float effectValue {
		get {
			return 1.0f;
		}
	}

	public override bool executeEffect ()
	{
		// The first nuke picked up ends the nuke tutorial; later drops are random power-ups.
		Profiles.Current.TutorialNuke = true;
		// The nuke is lost if the stock is already at capacity, but the pickup still counts as
		// used.
		if (GameManager.instance.Nukes < Upgrades.Get(UpgradeType.NukeCapacity).Effect)
		{
			++GameManager.instance.Nukes;
		}
		return true;
	}

	#endregion
}
