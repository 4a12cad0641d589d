/*
 * Activation refills every Silo's reload counter to counterMax; cooldown is the Restock upgrade's
 * Effect, and the power is available once that upgrade has a level.
 */
using UnityEngine;

public class Restock : ActivatePower
{
	public override void Start()
	{
		base.Start();

		Cooldown = Upgrades.Get(UpgradeType.Restock).Effect;
	}

    public override void Effect()
    {
        foreach (Silo silo in FindObjectsOfType<Silo>())
        {
            silo.reload.Counter = silo.reload.counterMax;
        }
    }

	public override bool Available
    {
        get
        {
			return (Upgrades.Get(UpgradeType.Restock).Level > 0);
        }
    }
}
