/*
 * A boss missile that, on hitting a Targetable or anything tagged Environment, costs the launcher
 * a stage and damages every building 1.5 s later. Barrage balloons are destroyed without stopping
 * it. OnKill runs a timed sequence through Invoke: an immediate explosion, the FinalExplosion,
 * five delayed sounds, and at 3 s the destroy sound and the return to the pool.
 */
using UnityEngine;

public class MegaMissile : BasicMissile
{
	public override bool IsBoss
	{
		get
		{
			return true;
		}
	}
	public GameObject FinalExplosion;
	public AudioClip DestroySound;

	public override void OnTriggerEnter(Collider triggerCollider)
	{
		if (!_destroyed)
		{
			BarrageBalloon bb = triggerCollider.gameObject.GetComponent<BarrageBalloon>();
			if (bb != null)
			{
				// A balloon is destroyed and the method returns, so the missile keeps flying.
				_explosionPosition = triggerCollider.ClosestPointOnBounds(_rootTransform.position) + Vector3.back;
				bb.DoDestroy();
				return;
			}
			Targetable t = triggerCollider.gameObject.GetComponent<Targetable>();

			bool doDestroy = false;
			if (t != null)
			{
				_explosionPosition = triggerCollider.ClosestPointOnBounds(_rootTransform.position) + (Vector3.back * 5);
				doDestroy = true;
			}
			// This is not an else-if: if both checks match, this one-unit offset replaces the
			// five-unit offset.
			if (triggerCollider.gameObject.CompareTag("Environment"))
			{
				_explosionPosition = triggerCollider.ClosestPointOnBounds(_rootTransform.position) + Vector3.back;
				doDestroy = true;
			}
			if (doDestroy)
			{
				_launcher.LoseStage();
				// ExplodeAll runs 1.5 s after impact, at the missile's position at that time.
				Invoke("ExplodeAll", 1.5f);
				DoKill(false);

			}
		}
	}

	private void ExplodeAll()
	{
		// The loop walks a ToArray snapshot, so changes to the buildings list during takeDamage do
		// not affect it.
		Targetable[] buildings = GameManager.instance.LevelManager.buildings.ToArray();
		foreach (Targetable t in buildings)
		{
			// The second argument is distance divided by 50; a building 25 units away gets 0.5.
			t.takeDamage(damage, Vector3.Distance(_rootTransform.position, t.transform.position) / 50);
		}
	}

	public override void OnKill(bool playerKill)
	{
		AudioUtil.PlayClipAtPoint(explosionSound, Camera.main.transform.position, 1);
		ObjectPool.NewObject(explosion, _rootTransform.position, Quaternion.identity);
		if (explosionRemains != null)
		{
			GameObject go = (GameObject)Instantiate(explosionRemains, transform.position, Quaternion.identity);
			go.transform.Rotate(270, 0, 0);
		}
		if (damageSmoke != null)
		{
			damageSmoke.Stop();
		}
		DoFinalExplosion1();
	}

	void DoFinalExplosion1()
	{
		AudioUtil.PlayClipAtPoint(explosionSound, Camera.main.transform.position, 1);
		// Spawned 10 units toward the camera and one unit ahead of the root's facing.
		ObjectPool.NewObject(FinalExplosion, transform.position + Vector3.back * 10 + _rootTransform.forward * 1, Quaternion.identity);
		Invoke("DoFinalExplosionSound", 1.2f);
		Invoke("DoFinalExplosionSound", 1.4f);
		Invoke("DoFinalExplosionSound", 1.5f);
		Invoke("DoFinalExplosionSound", 1.6f);
		Invoke("DoFinalExplosionSound", 2.9f);
		Invoke("DoFinalExplosion2", 3.0f);
	}

	void DoFinalExplosionSound()
	{
		AudioUtil.PlayClipAtPoint(explosionSound, Camera.main.transform.position, 1);
	}

	void DoFinalExplosion2()
	{
		AudioUtil.PlayClipAtPoint(DestroySound, Camera.main.transform.position, 1.5f);
		SendBackToPool();
	}
}
