using UnityEngine;

/// <summary>
/// a pool object that handles the "+ points" animatino
/// </summary>
public class PoolPointsTitleObject : PoolObject
{
	/// <summary>
	/// reference to the points label object
	/// </summary>
	public GameObject Points;
	/// <summary>
	/// reference to the title / graphic object (bullseye, trophy, etc)
	/// </summary>
	public GameObject Title;
	/// <summary>
	/// TimeOut controls how long the "+ points" remains after the object
	/// is added to the scene
	/// </summary>
	public float TimeOut;

	/// <summary>
	/// type of popup that determines which title graphic to show
	/// </summary>
	public PopupTitleType Type;

	/// <summary>
	/// a copy of the TimeOut value that we count upward
	/// </summary>
	private float _timeOut;

	/// <summary>
	/// a copy of the transform's position for easier matrix math
	/// </summary>
	private Vector3 _origPos;

	/// <summary>
	/// how wide the title graphic has to get before it disappears
	/// </summary>
	private float _targetScale = 5.0f;
	/// <summary>
	/// original scale of the title graphic for when the object
	/// is sent back to the pool, and reused.
	/// </summary>
	private Vector3 _titleOrigScale; 
	/// <summary>
	/// current scale of the title graphic, mutates over time.
	/// </summary>
	private Vector3 _titleScale;

	/// <summary>
	/// reference to the title renderer, to change it's visibility
	/// </summary>
	private SpriteRenderer _titleSprite;

	/// <summary>
	/// Inherits from PoolObject.PoolInit()
	/// </summary>
	public override void PoolInit()
	{
		// caches some components
		_titleSprite = Title.GetComponent<SpriteRenderer>();
		// Cached once so every reuse scales up again from the same prefab scale.
		_titleOrigScale = Title.transform.localScale;
	}

	/// <summary>
	/// Inherits from PoolObject.PoolResetAndStart()
	/// resets some values: the title visibility, position and scale.
	/// </summary>
	public override void PoolResetAndStart()
	{
		// resets timer
		_timeOut = 0.0f;

		// was hidden after last expiration, so show this time
		_titleSprite.enabled = true;

		// points start at 0,0 relative to the container
		Points.transform.position = Vector3.zero;

		// title scales up from this scale
		_titleScale = _titleOrigScale;
		Title.transform.localScale = _titleOrigScale;
	}

	/// <summary>
	/// Inherits from PoolObject.SendBackToPool()
	/// Sets IsInUse to false.
	/// </summary>
	public override void SendBackToPool()
	{
		IsInUse = false;
	}

	/// <summary>
	/// Inherits from PoolObject.PoolUpdate()
	/// Animates the lifespan of a + points label
	/// </summary>
	public override void PoolUpdate()
	{
		// A TimeOut of 0 or less never animates or expires the popup.
		if (TimeOut > 0)
		{

			// move points up
			_origPos.y += Time.deltaTime * 2;
			// The points rise 2 units per second from the position cached in Init.
			Points.transform.position = _origPos;

			// Only x is checked, so x and y must start equal for the title to scale evenly.
			if (_titleScale.x < _targetScale)
			{
				// scale title up
				_titleScale.x += Time.deltaTime * 48;
				// Grows 48 units per second, so from a scale of 1 it passes 5 in about 0.08
				// seconds.
				_titleScale.y += Time.deltaTime * 48;
				Title.transform.localScale = _titleScale;
			}
			else
			{
				// hides title if needed
				_timeOut += Time.deltaTime;

				// The timer runs only after the title has finished growing, so the title hides at
				// half of TimeOut measured from then.
				if (_timeOut > TimeOut * 0.5f)
				{
					if (_titleSprite.enabled)
						_titleSprite.enabled = false;
				}
			}

			// Expires TimeOut seconds after the growth ends, not after the spawn.
			if (_timeOut >= TimeOut)
				SendBackToPool();
		}
	}

	public void Init()
	{
		// Must run after placement and before the first update; the points move from this cached
		// position.
		_origPos = _rootTransform.position;
		_origPos.z = -9;
		_rootTransform.position = _origPos;
	}
}
