using UnityEngine;

/// <summary>
/// an object stored in a pool that is a particle effect
/// </summary>
public class PoolParticleObject : PoolObject
{
	/// <summary>
	/// the delay before the effect is disabled
	/// (if this value is 0, the particles will stop
	/// dead the minute their emitter is done, which could
	/// cause graphic pops, as it does not wait for the
	/// last particle to disappear)
	/// </summary>
	public float Delay;
	/// <summary>
	/// the delay left, counts down from Delay to 0
	/// </summary>
	private float _delayLeft;

	private ParticleSystem _system;

	/// <summary>
	/// Inherits from PoolObject.PoolInit()
	/// locates the component for later use.
	/// </summary>
	public override void PoolInit()
	{
		_system = GetComponent<ParticleSystem>();
	}

	/// <summary>
	/// Inherits from PoolObject.PoolResetAndStart()
	/// starts the particle.
	/// </summary>
	public override void PoolResetAndStart()
	{
		// Delay counts down only while the delay is positive, so it is reset here on every reuse
		// from the pool.
		_delayLeft = Delay;
		_system.Play();
	}

	/// <summary>
	/// Inherits from PoolObject.PoolUpdate()
	/// handles the particle removal conditions
	/// </summary>
	public override void PoolUpdate()
	{
		// if there's no emitters left, it's done
		if (!_system.IsAlive(true))
		{
			// if set to use the pool, we just put it back
			if (UsePool)
				SendBackToPool();
			else
			{
				// otherwise destroy
				GameObject.Destroy(_rootTransform.gameObject);
			}
		}

		// check the delay setting
		// (can force the particle to remain visible after
		// the emitters are finished)
		if (Delay > 0)
		{
			// After Delay seconds the emitter is stopped, so IsAlive turns false once the last
			// live particle fades; with Delay 0 the emitter runs as configured.
			_delayLeft -= Time.deltaTime;
			if (_delayLeft <= 0)
			{
				// Stop is called every frame once the delay runs out; only the first call changes
				// anything.
				_system.Stop();
			}
		}
	}
}
