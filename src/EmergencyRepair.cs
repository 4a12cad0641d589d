/*
 * Finds every Targetable below full health and spawns a repair effect under each one, then repairs
 * those still alive one second later. Cooldown is the Repair upgrade's Effect, and the power is
 * available once that upgrade has a level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Smooth.Slinq;
using System.Linq;

public class EmergencyRepair : ActivatePower
{
	public GameObject RepairEffect;

	public override void Start()
	{
		base.Start();

		Cooldown = Upgrades.Get(UpgradeType.Repair).Effect;
	}

	public override void Effect()
	{
		List<Targetable> buildings = FindObjectsOfType<Targetable>().Slinq().Where(b => b.health.value < b.health.maxValue).ToList();

		foreach (Targetable building in buildings)
		{
			Vector3 pos = building.transform.position;
			pos.y = -2.5f;
			GameObject effect = (GameObject)Instantiate(RepairEffect, pos, Quaternion.identity);
			effect.transform.Rotate(270, 270, 0);
		}

		StartCoroutine(DelayEffect(buildings).GetEnumerator());
	}

	IEnumerable DelayEffect(List<Targetable> buildings)
	{
		yield return new WaitForSeconds(1f);

		foreach (Targetable bld in buildings)
		{
			// A building destroyed during the wait compares equal to null, so it is skipped.
			if (bld != null && bld.health.value > 0)
			{
				bld.repair(0.33f);
			}
		}
	}

	public override bool Available
    {
        get
        {
			return (Upgrades.Get(UpgradeType.Repair).Level > 0);
        }
    }
}
