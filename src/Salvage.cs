using UnityEngine;

/// <summary>
/// A 30-second power-up whose name is built from effectValue, so 4.0 reads as "4X Salvage".
/// </summary>
public class Salvage : PowerUpEffect
{
	#region implemented abstract members of PowerUpEffect

	public override string powerName {
		get {
			return effectValue	 + "X Salvage";
		}
	}
	
	public override float duration {
		get {
			return 30.0f;
		}
	}
	
	public override float effectValue {
		get {
			return 4.0f;
		}
	}

	#endregion
}
