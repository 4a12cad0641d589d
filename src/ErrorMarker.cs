using UnityEngine;

public class ErrorMarker : PoolObject
{
	public float duration;
	private float _duration;
	
	public override void PoolInit() 
	{
		float scale = 2;
		transform.localScale = new Vector3(scale, scale, scale);
	}

	public override void PoolResetAndStart()
	{
		_duration = 0;
	}

	public override void PoolUpdate()
	{
		_duration += Time.deltaTime;
		if (_duration >= duration)
			SendBackToPool();
	}	
}
