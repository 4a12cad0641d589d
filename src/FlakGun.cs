/*
 * Activation starts a barrage lasting Duration seconds. While it lasts, Update fires explosions at
 * random points above the field at random intervals, and each explosion damages nearby enemies
 * twice. The barrage clock pauses during the level's starting stage, but explosions keep firing.
 * Cooldown and availability come from the FlakGuns upgrade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Smooth.Slinq;
using System.Linq;

public class FlakGun : ActivatePower
{
	public float Duration;
	public float Interval;
	public float Radius;
	public GameObject Explosion;
	public AudioClip ExplosionSound;
	
	float _durationLeft;
	float _intervalLeft;

	public override void Start()
	{
		base.Start();

		_durationLeft = 0;

		Cooldown = Upgrades.Get(UpgradeType.FlakGuns).Effect;
	}

	public override void Effect()
	{
		_durationLeft = Duration;
	}

	public override void Update()
	{
		base.Update();

		if (_durationLeft > 0)
		{
			if (!GameManager.instance.LevelManager.isStartingStage)
			{
				_durationLeft -= Time.deltaTime;
			}

			if (_intervalLeft > 0)
			{
				_intervalLeft -= Time.deltaTime;
			}
			else
			{
				// The next gap is 0.2 to 1.8 times Interval, e.g. Interval 0.5 gives 0.1 to 0.9
				// seconds.
				_intervalLeft = Interval * 2 * Random.Range(0.1f, 0.9f);

				Vector3 pos = new Vector3(Random.Range(-15f, 15f), Random.Range(20f, 25f), 0);
				pos.y *= CameraResizer.HeightRatio;
				AudioUtil.PlayClipAtPoint(ExplosionSound, Camera.main.transform.position, 1);
				Instantiate(Explosion, pos, Quaternion.identity);

				StartCoroutine(Explode(pos).GetEnumerator());
			}
		}
	}

	IEnumerable Explode(Vector3 pos)
	{
		for (int i = 0; i < 2; i++)
		{
			// Distinct stops a target with several colliders from being hit twice in one pass;
			// bosses take a tenth of the damage.
			List<TargetObject> targets = Physics.OverlapSphere(pos, Radius).Slinq().Select(c => c.GetComponent<TargetObject>()).Distinct().Where(c => c != null && !c.IsImmune() && c.IsEnemy).ToList();

			foreach (TargetObject target in targets)
			{
				float damagePercent = target.IsBoss ? 0.1f : 1f;
				HitResult hit = target.TakeDamage(damagePercent, pos);
				if (hit.Killed)
				{
					GameManager.instance.addPoints(hit.Position, hit.Points, 0.0f);
				}
			}

			yield return new WaitForSeconds(0.6f);
		}
		yield break;
	}

	public override bool Available
    {
        get
        {
			return (Upgrades.Get(UpgradeType.FlakGuns).Level > 0);
        }
    }
}
