/*
 * An instant power-up: executeEffect repairs every Targetable by 0.25, and with duration 0 the
 * base Update ends it on its first active frame.
 */
using UnityEngine;

public class Repair : PowerUpEffect
{
	#region implemented abstract members of PowerUpEffect
	public override string powerName {
		get {
			return "Repair";
		}
	}
    
	public override float duration {
		get {
			return 0f;
		}
	}
    
	public override float effectValue {
		get {
			return 0.25f;
		}
	}

    public override bool executeEffect()
    {
		foreach (Targetable building in FindObjectsOfType(typeof(Targetable))) {
			building.repair(effectValue);
		}
		return true;
    }

    #endregion
}
