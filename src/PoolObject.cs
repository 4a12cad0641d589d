/// <summary>
/// Base for pooled objects. Update forwards to PoolUpdate only while IsInUse, and SendBackToPool
/// either parks a pooled root far below the scene or destroys an unpooled one.
/// </summary>
public class PoolObject : UnityEngine.MonoBehaviour
{
	
	public string PrefabName { get; set; }

	public bool IsInPool
	{
		get
		{
			return this._isInPool;
		}
		set
		{
			this._isInPool = value;
		}
	}

	public bool IsInUse
	{
		get
		{
			return this._isInUse;
		}
		set
		{
			this._isInUse = value;
			// Setting IsInUse also activates or deactivates the whole RootObject.
			this.RootObject.SetActive(value);
		}
	}
	
	public int MaxInstances;
	
	public UnityEngine.GameObject RootObject;
	
	protected UnityEngine.Transform _rootTransform;
	
	private bool _isInPool;
	
	private bool _isInUse;

	public bool UsePool = true;
	
	public void Start()
	{
		this._rootTransform = this.RootObject.transform;
	}
	
	public void InitInPool()
	{
		// Caches the transform here as well as in Start, so PoolInit and SendBackToPool can use it
		// before Start has run.
		this._rootTransform = this.RootObject.transform;
		this.PoolInit();
	}
	
	public virtual void PoolInit()
	{
	}
	
	
	public virtual void PoolResetAndStart()
	{
	}
	
	public virtual void SendBackToPool()
	{
		if (this.IsInPool)
		{
			this._rootTransform.position = new UnityEngine.Vector3(0f, -1000f, 0f);
		}
		else
		{
			UnityEngine.Object.Destroy(this.RootObject);
		}
		this.IsInUse = false;
	}
	
	private void Update()
	{
		if (this.IsInUse)
		{
			this.PoolUpdate();
		}
	}
	
	public virtual void PoolUpdate()
	{
	}
}
