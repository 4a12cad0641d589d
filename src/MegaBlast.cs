/*
 * A 15-second power-up named MegaBlast with effect value 1.5; timing and removal come from
 * PowerUpEffect.
 */
using UnityEngine;

public class MegaBlast : PowerUpEffect
{
	#region implemented abstract members of PowerUpEffect
	public override string powerName {
		get {
			return "MegaBlast";
		}
	}
    
	public override float duration {
		get {
			return 15f;
		}
	}
    
	public override float effectValue {
		get {
			return 1.5f;
		}
	}
	#endregion
}
