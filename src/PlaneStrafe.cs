/*
 * A pooled enemy plane that makes one or more strafing passes across the screen, fires a
 * five-round burst at a building on the half it flies into, and spins and shrinks as it falls
 * after a kill. Init picks that half's buildings and calls StartStrafe, which places the plane
 * off-screen. DoUpdate flies a dipping curve toward _targetPos, starts FireShot2 once per pass and
 * counts passes down, pausing _pause seconds between them. Each finished pass raises
 * _strafeRunDmgMod, and each hit sets _shakeTime to rock the mesh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Smooth.Slinq;

public class PlaneStrafe : TargetObject
{
	public LineRenderer ShotRender;
	public GameObject PlaneMesh;
	public ParticleSystem DamageSmoke;

	public float MoveSpeed;
	public float Damage;

	public AudioClip ShotSound;
	public GameObject explosion;
	public AudioClip explosionSound;
	private float _realDamage;

	private float _strafePause;
	private int _strafeSide = 1;
	private Vector3 _look = Vector3.zero;
	private int _strafeRuns = 1;
	private int _strafeRunDmgMod = 1;
	private float _pause = 1;
	private Vector3 _offset = Vector3.zero;
	private int _fallDirection = 1;
	private int _shakeDirection = 1;
	private float _fallTime;
	private float _fallMod = 1;

	protected Quaternion _startRotation;
	protected Quaternion _hitRotation;
	protected Quaternion _hitCounterRotation;
	private bool _shotFired;
	private float _shakeTime;

	private Targetable[] _buildings;

	protected override void DoPoolInit()
	{
		_startRotation = PlaneMesh.transform.localRotation;
	}

	protected override void DoPoolResetAndStart()
	{
		ShotRender.renderer.enabled = false;
		collider.enabled = true;
		_fallMod = Random.Range(0.8f, 1.2f);
		// Damage scales linearly with difficulty; Damage 10 at DifficultyRatio 1.5 gives 15 per
		// round before the per-pass multiplier.
		_realDamage = Damage * (GameSettings.DifficultyRatio);
		_strafeRunDmgMod = 1;
		_fallTime = 0f;
		PlaneMesh.transform.localScale = Vector3.one;
		PlaneMesh.transform.LookAt(_rootTransform.position + _rootTransform.forward);
		_offset = new Vector3(0, Random.Range(-2, 2), 0);
	}

	public void Init(Launcher launcher, int strafeRuns, float pause, int strafeSide)
	{
		_launcher = launcher;
		_strafeRuns = strafeRuns;
		_pause = pause;
		_strafeSide = strafeSide;
		// Side 1 starts at x 35 and flies left, so it keeps buildings at x <= 0; any other side
		// keeps those at x > 0.
		_buildings = _strafeSide == 1 ? GameManager.instance.LevelManager.buildings.Slinq().Where(b => b.transform.position.x <= 0).OrderByDescending(b => b.transform.position.x).ToList().ToArray() : GameManager.instance.LevelManager.buildings.Slinq().Where(b => b.transform.position.x > 0).OrderBy(b => b.transform.position.x).ToList().ToArray();

		StartStrafe();
	}

	protected override void DoUpdate()
	{
		if (!_destroyed)
		{
			// During the pause the plane stays where the pass ended; StartStrafe then moves it
			// back to the start.
			if (_strafePause > 0)
			{
				_strafePause -= Time.deltaTime;
				if (_strafePause <= 0)
				{
					StartStrafe();
				}
			}
			else
			{
				float speed = MoveSpeed;
				Vector3 look = _rootTransform.position;
				look.x -= 40 * _strafeSide;
				look.y = _targetPos.y;
				look.z = -50;
				float dist = Mathf.Abs(_targetPos.x - _rootTransform.position.x);
				float distFromLowPoint = 50 - dist;
				// With HeightRatio 1, the target height is 46.25 at the start (dist 75), bottoms
				// out at -10 when dist is 50, and rises steeply after that; MoveTowards chases
				// this moving point.
				_targetPos.y = ((distFromLowPoint * distFromLowPoint * 0.09f) - 10) * CameraResizer.HeightRatio;
				// _shotFired limits each pass to one burst, fired just after the low point of the
				// dip.
				if (!_shotFired && dist < 45)
				{
					_shotFired = true;
					StartCoroutine(FireShot2().GetEnumerator());
				}
				// Over one second, the mesh swings from _hitRotation to _hitCounterRotation and
				// then back to _startRotation.
				if (_shakeTime >= 0)
				{
					if (_shakeTime >= 0.5f)
					{
						PlaneMesh.transform.localRotation = Quaternion.Lerp(_hitCounterRotation, _hitRotation, (_shakeTime - 0.5f) / 0.5f);
					}
					else
					{
						PlaneMesh.transform.localRotation = Quaternion.Lerp(_startRotation, _hitCounterRotation, (_shakeTime) / 0.5f);
					}
					_shakeTime -= Time.deltaTime;
				}
				_rootTransform.LookAt(look);
				rigidbody.MovePosition(Vector3.MoveTowards(rigidbody.position, _targetPos, speed * Time.deltaTime));
				// A pass ends once the plane is more than 35 units past centre on the far side, or
				// 10 units above TopEdge.
				if (_rootTransform.position.x * _strafeSide * -1 > 35 || (_rootTransform.position.y > CameraResizer.TopEdge + 10))
				{
					_strafeRuns--;
					// The multiplier rises with each pass, so second-pass rounds deal twice the
					// base damage.
					_strafeRunDmgMod++;
					if (_strafeRuns == 0)
					{
						DoDestroy();
					}
					else
					{
						_strafePause = _pause;
					}
				}
			}
		}
		else
		{
			// After a kill, the plane drifts in its direction of travel, fast at first and slowing
			// over 3 s. It lifts briefly, then sinks faster, and shrinks to 0.1 scale over 4 s.
			_fallTime += Time.deltaTime;
			PlaneMesh.transform.RotateAround(PlaneMesh.transform.position, transform.forward, Time.deltaTime * Mathf.Lerp(400, 600, _fallTime) * _fallMod * .4f);
			PlaneMesh.transform.RotateAround(PlaneMesh.transform.position, PlaneMesh.transform.up, Time.deltaTime * 300 * _fallMod * .4f);
			Vector3 pos = transform.position;
			pos.x += Time.deltaTime * Mathf.Lerp(10, 1, _fallTime / 3) * _fallDirection * _fallMod;
			pos.y += Time.deltaTime * Mathf.Lerp(7, 0, _fallTime * 3);
			pos.y -= Time.deltaTime * Mathf.Lerp(1, 10, _fallTime);
			pos.z = 10;
			transform.position = pos;

			float scale = Mathf.Lerp(1, 0.1f, _fallTime / 4);
			PlaneMesh.transform.localScale = new Vector3(scale, scale, scale);
		}
	}

	private void StartStrafe()
	{
		_rootTransform.position = new Vector3(35 * _strafeSide, 25 * CameraResizer.HeightRatio, 0) + _offset;
		_targetPos = new Vector3(-40 * _strafeSide, -30f, 0) + _offset;
		_look = _targetPos;
		_look.x *= 1.5f;
		_look.z = -50;
		_look.y = 0;
		_shotFired = false;
	}

	public IEnumerable FireShot2()
	{
		yield return new WaitForSeconds(0f);
		// Destroyed buildings compare equal to null under Unity's object equality, so they are
		// dropped before the random pick.
		_buildings = _buildings.Slinq().Where(b => b != null).ToList().ToArray();
		Targetable target = _buildings.Length > 0 ? _buildings[Random.Range(0, _buildings.Length)] : null;

		AudioUtil.PlayClipAtPoint(ShotSound, Camera.main.transform.position, 0.5f);
		for (int i = 0; i < 5; i++)
		{
			// If the plane dies or no building was found, the remaining iterations do nothing and
			// don't wait.
			if (!_destroyed && target != null)
			{
				ShotRender.renderer.enabled = true;
				ShotRender.SetPosition(0, transform.position);
				ShotRender.SetPosition(1, target.transform.position);
				target.takeDamage(_realDamage * _strafeRunDmgMod);
				yield return new WaitForSeconds(0.05f);
				ShotRender.renderer.enabled = false;
				yield return new WaitForSeconds(0.04f);
			}
		}
	}

	protected override void OnTakeDamage(float damage, Vector3 point)
	{
		// Smoke starts only once health is below its original value.
		if (health < HealthOriginal && DamageSmoke != null)
		{
			DamageSmoke.Play();
		}
		_hitRotation = Quaternion.AngleAxis(Random.Range(-45, -20), Vector3.forward);
		_hitCounterRotation = Quaternion.AngleAxis(Random.Range(45, 20), Vector3.forward);
		_shakeTime = 1;
	}

	public override void OnKill(bool playerKill)
	{
		collider.enabled = false;
		// The fall continues in the direction the pass was flying.
		_fallDirection = _strafeSide * -1;
		if (DamageSmoke != null)
		{
			DamageSmoke.Stop();
		}
		// The two explosions are staggered by 0.2 s after a random delay of up to 1 s; the second
		// returns the plane to the pool.
		float delay = Random.Range(0f, 1);
		Invoke("explodeBig", 0.1f + delay);
		Invoke("explodeFinal", 0.3f + delay);
	}

	private void explodeBig()
	{
		Vector3 pos = transform.position + new Vector3(0, -2, -4);
		AudioUtil.PlayClipAtPoint(explosionSound, Camera.main.transform.position, 1);
		ObjectPool.NewObject(explosion, pos, Quaternion.identity);
	}

	private void explodeFinal()
	{
		Vector3 pos = transform.position + new Vector3(0, -1, -4);
		AudioUtil.PlayClipAtPoint(explosionSound, Camera.main.transform.position, 1);
		ObjectPool.NewObject(explosion, pos, Quaternion.identity);
		SendBackToPool();
	}
}
