/*
 * Moves a pooled falling target down by shifting its parent each frame; touching an
 * Environment-tagged collider saves it through its launcher, a kill spawns an explosion when
 * enabled, and both paths return it to the pool.
 */
using UnityEngine;

public class SupplyCrate : TargetObject
{
	public float Speed;
	public GameObject explosion;
	public float _floatCycle;
	protected override void DoPoolResetAndStart()
	{
		_floatCycle = Speed * Random.Range(0.5f, 2f);

	}

	protected override void DoUpdate()
	{
		Vector3 newPosition = transform.parent.position;
		newPosition.y -= Speed * Time.deltaTime;
		// The parent's z is reset to 2 each update, so depth cannot drift.
		newPosition.z = 2f;
		transform.parent.position = newPosition;
	}


	public void OnTriggerEnter(Collider triggerCollider)
	{
		if (triggerCollider.gameObject.CompareTag("Environment"))
		{

			DoSave();
			return;
		}
	}

	public void DoSave()
	{
		if (_launcher != null)
		{
			((HostageLauncher)_launcher).SaveObject(this);
		}

		SendBackToPool();
	}

	public override void OnKill(bool playerKill)
	{
		if (GameManager.Explosions == true)
		{
			Instantiate(explosion, transform.position, Quaternion.identity);
		}
		SendBackToPool();
	}
}
