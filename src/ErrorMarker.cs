/*
 * A pooled marker at scale 2. Its timer restarts on each PoolResetAndStart, and it goes back to
 * the pool once duration seconds pass.
 */
using UnityEngine;

public class ErrorMarker : PoolObject
{
	public float duration;
	private float _elapsed;
	
	public override void PoolInit() 
	{
		float scale = 2;
		transform.localScale = new Vector3(scale, scale, scale);
	}

	public override void PoolResetAndStart()
	{
		_elapsed = 0;
	}

	public override void PoolUpdate()
	{
		_elapsed += Time.deltaTime;
		if (_elapsed >= duration)
			SendBackToPool();
	}	
}
