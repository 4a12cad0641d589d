/// <summary>
/// A pooled dfControl that, while visible and given a positive TimeOut, drifts downward each frame
/// and hides itself once TimeOut seconds have passed.
/// </summary>
public class PoolDFObject : PoolObject
{
	
	public dfControl DFObject;
	public float TimeOut;
	
	
	
	private float _timeOut;
	
	
	private UnityEngine.Vector3 _origPos;
	
	
	public override void PoolResetAndStart()
	{
		this._timeOut = 0f;
	}
	
	public override void SendBackToPool()
	{
		this.DFObject.Hide();
		base.IsInUse = false;
	}
	
	public override void PoolUpdate()
	{
		if (this.TimeOut > 0f && this.DFObject.IsVisible)
		{
			this._timeOut += UnityEngine.Time.deltaTime;
			this._origPos.y -= UnityEngine.Time.deltaTime * 70f;
			this.DFObject.RelativePosition = this._origPos;
			if (this._timeOut >= this.TimeOut)
			{
				this.SendBackToPool();
			}
		}
	}
	
	public void Init()
	{
		// Captures the start position that PoolUpdate lowers; without this call the drift begins
		// from a zero vector.
		this._origPos = this.DFObject.RelativePosition;
	}
}
