using UnityEngine;

/// <summary>
/// a pool object that handles the "+ points" animatino
/// </summary>
public class PoolPointsObject : PoolObject
{
	/// <summary>
	/// TimeOut controls how long the "+ points" remains after the object
	/// is added to the scene
	/// </summary>
	public float TimeOut;

	// Points is an integer with the points to award for this "+ points" label
	public int Points;

	/// <summary>
	/// a copy of the TimeOut value that we count upward
	/// </summary>
	private float _timeOut;

	/// <summary>
	/// a copy of the transform's position for easier matrix math
	/// </summary>
	private Vector3 _origPos;

	/// <summary>
	/// Inherits from PoolObject.PoolResetAndStart()
	/// resets the timeout.
	/// </summary>
	public override void PoolResetAndStart()
	{
		// Counts up from 0 to TimeOut, so a reused label gets its full lifespan again.
		_timeOut = 0.0f;
	}

	/// <summary>
	/// Inherits from PoolObject.SendBackToPool()
	/// Sets IsInUse to false.  
	/// </summary>
	public override void SendBackToPool()
	{
		// Only clears IsInUse, so the label stays where it was until the pool reuses it.
		IsInUse = false;
	}

	/// <summary>
	/// Inherits from PoolObject.PoolUpdate()
	/// Animates the lifespan of a + points label
	/// </summary>
	public override void PoolUpdate()
	{
		// A TimeOut of 0 or less never animates or expires the label.
		if (TimeOut > 0)
		{
			_timeOut += Time.deltaTime;

			// move upward
			_origPos.y += Time.deltaTime * 3;
			// Rises 3 units per second; with a TimeOut of 1 the label ends 3 units above its
			// start.
			_rootTransform.position = _origPos;
					
			if (_timeOut >= TimeOut)
				SendBackToPool();
		}
	}

	public void Init()
	{
		// Must run after the label is placed and before it updates, since PoolUpdate moves from
		// this cached position.
		_origPos = _rootTransform.position;
		// A z of -9 keeps the label in front of the scene.
		_origPos.z = -9;
		_rootTransform.position = _origPos;
	}
}
