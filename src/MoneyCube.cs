/*
 * A pooled cube that pops out sideways and upward while spinning, shows a money popup after 0.4 s,
 * and then fades back into the pool. init sets the direction (±0.5 on x) and the amount.
 * PoolResetAndStart derives the launch values from the spawn height and starts AddMoney.
 * PoolUpdate runs the arc for 0.6 s and also ends the cube if Lifetime runs out first.
 */
using UnityEngine;
using System.Collections;

public class MoneyCube : PoolObject
{
	public float Lifetime;
	public GameObject FadeEffect;
	public AudioClip Sound;
	private float LifetimeOriginal;

	private int _money;
	private Vector3 _direction;
	private float _ramp;
	private float _up;
	private float _up2;
	private bool _particlePlayed;
	private bool _moneyAdded;
	private float _startTime;

	private bool _initialMove = true;
	private float _rotateSpeed;

	public void init(Vector3 direction, int money)
	{
		_direction = new Vector3(direction.x < 0 ? -0.5f : 0.5f, 0, 0);
		_money = money;
	}

	public override void PoolInit()
	{
		LifetimeOriginal = Lifetime;
	}

	public override void PoolResetAndStart()
	{
		Lifetime = LifetimeOriginal;
		_initialMove = true;
		_particlePlayed = false;
		_rotateSpeed = 500;
		// Higher spawns get more sideways ramp and less lift; at y 8, _ramp is 24 and _up is
		// between 23 and 33.
		_ramp = (transform.position.y) / 2 + 20;
		_up = Random.Range(25f, 35f) - transform.position.y / 4;
		_up2 = _up * -.3f;
		_up2 = _up * -.7f;
		_startTime = Time.time;
		StartCoroutine(AddMoney().GetEnumerator());
	}

	public override void PoolUpdate()
	{
		Lifetime -= Time.deltaTime;
		// _particlePlayed limits the fade effect from the lifetime path to one spawn.
		if (!_particlePlayed && Lifetime <= 0)
		{
			_particlePlayed = true;
			GameObject go = (GameObject)Instantiate(FadeEffect, transform.position, Quaternion.identity);
			Invoke("SendBackToPool", 0);
			return;
		}

		if (_initialMove)
		{
			float delta = Time.time - _startTime;
			if (delta < 0.6f)
			{
				// SmoothStep starts from the running value each frame, so each term eases toward
				// zero as delta grows.
				_up = Mathf.SmoothStep(_up, 0, delta);
				// For the first 0.225 s, t is negative and SmoothStep clamps it to 0, so _up2
				// holds its value before it starts easing.
				_up2 = Mathf.SmoothStep(_up2, 0, delta / 1.5f - (.15f));
				_ramp = Mathf.SmoothStep(_ramp, 0, delta / 2);
				Vector3 rise = new Vector3(0, (_up + _up2) * Time.deltaTime, 0);
				Vector3 pos = transform.position;
				pos += _direction * _ramp * Time.deltaTime + rise;
				// The clamp keeps the cube inside x -29 to 29 however far it is pushed sideways.
				pos.x = Mathf.Clamp(pos.x, -29, 29);
				transform.position = pos;
			}
			else
			{
				_initialMove = false;
			}
		}
		transform.Rotate(new Vector3(_rotateSpeed / 4 * Time.deltaTime, _rotateSpeed * Time.deltaTime, 0));
		// The spin keeps speeding up, by 10 degrees per second every second.
		_rotateSpeed += Time.deltaTime * 10;
	}

	IEnumerable AddMoney()
	{
		yield return new WaitForSeconds(0.4f);
		GameManager.instance.GameplayGUI.ShowPopupMoney(transform.position, _money, true);
		GameObject go = (GameObject)Instantiate(FadeEffect, transform.position, Quaternion.identity);
		// A zero-delay Invoke schedules the return to the pool instead of making the call inside
		// the coroutine.
		Invoke("SendBackToPool", 0);
	}
}
