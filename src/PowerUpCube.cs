/*
 * A shootable cube, not counted as an enemy, that pops out sideways on a 2 s arc. It spins faster
 * once 1.5 s of life remain and fades away when its lifetime reaches zero. Lifetime does not tick
 * while the level is starting a stage. Shooting it passes its PowerUpEffect component to the
 * PowerUpManager given to init and returns it to the pool.
 */
using UnityEngine;

public class PowerUpCube : TargetObject
{
	public GameObject fadeEffect;
	public float lifetime;
	private float LifetimeOriginal;
	public override bool IsEnemy
	{
		get
		{
			return false;
		}
	}

	private PowerUpManager _powerUpManager;
	private PowerUpEffect _powerUpEffect;
	private Vector3 _direction;
	private float _ramp;
	private float _up;
	private float _up2;
	private float _startTime;
	private bool _initialMove = true;

	public void init(PowerUpManager powerUpManager, Vector3 direction)
	{
		_powerUpManager = powerUpManager;
		Vector3 pos = transform.position;
		// A cube spawned high on the right is moved to at least 6 units below the top edge.
		if (pos.x > 20 && pos.y > CameraResizer.TopEdge - 6)
		{
			pos.y = CameraResizer.TopEdge - 6;
			transform.position = pos;
		}

		// Only the sign of direction.x is used; the sideways speed comes from _ramp.
		_direction = new Vector3(direction.x < 0 ? -1 : 1, 0, 0);
	}

	protected override void DoPoolInit()
	{
		LifetimeOriginal = lifetime;
	}

	protected override void DoPoolResetAndStart()
	{
		lifetime = LifetimeOriginal;
		_initialMove = true;
		// Higher spawns get more sideways ramp and less lift; at y 8, _ramp is 24 and _up is
		// between 23 and 33, with _up2 pulling down at 0.3 of that.
		_ramp = (transform.position.y) / 2 + 20;
		_up = Random.Range(25f, 35f) - transform.position.y / 4;
		_up2 = _up * -.3f;
		_startTime = Time.time;
	}

	protected override void DoUpdate()
	{
		if (!GameManager.instance.LevelManager.isStartingStage)
		{
			lifetime -= Time.deltaTime;
		}
		if (lifetime <= 0)
		{
			Instantiate(fadeEffect, transform.position, transform.rotation);
			SendBackToPool();
			return;
		}

		if (_initialMove)
		{
			float delta = Time.time - _startTime;
			if (delta < 2f)
			{
				_up = Mathf.SmoothStep(_up, 0, delta);
				// For the first 0.15 s, t is negative and SmoothStep clamps it to 0, so the
				// downward pull from _up2 holds before it eases out.
				_up2 = Mathf.SmoothStep(_up2, 0, delta - (.15f));
				_ramp = Mathf.SmoothStep(_ramp, 0, delta / 2);
				
				Vector3 rise = new Vector3(0, (_up + _up2) * Time.deltaTime, 0);
				Vector3 pos = transform.position;
				pos += _direction * _ramp * Time.deltaTime + rise;
				pos.x = Mathf.Clamp(pos.x, -29, 29);
				// Movement goes through the rigidbody, with x clamped to ±29.
				rigidbody.MovePosition(pos);
			}
			else
			{
				_initialMove = false;
			}
		}
		if (lifetime <= 1.5f)
		{
			transform.Rotate(new Vector3(200 * Time.deltaTime, 700 * Time.deltaTime, 0));
		}
		else
		{
			transform.Rotate(new Vector3(50 * Time.deltaTime, 175 * Time.deltaTime, 0));
		}
	}

	public override void OnKill(bool playerKill)
	{
		PowerUpEffect pue = GetComponent<PowerUpEffect>();
		// Shooting the cube hands its effect to the manager that was passed to init.
		_powerUpManager.startPowerUpEffect(pue);
		SendBackToPool();
	}
}
