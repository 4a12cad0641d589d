/*
 * A boss reactor tied to a BossStage1 cockpit by a lightning line that is redrawn every frame. The
 * cockpit drives it: StartCharging makes it vulnerable and refills its health, and if the timer
 * runs out, DoneCharging asks the cockpit to fire the death ray. Killing it during a charge
 * notifies the cockpit and starts _downTime, and DowntimeEnd revives it. Outside a charge, every
 * hit is zeroed and flashes the force field. DoKill detaches it and, after a delay, makes it spin
 * and fall ever faster, exploding low on screen and destroying its parent.
 */
using UnityEngine;
using System.Collections;

public class Reactor : TargetObject
{
	public BossStage1 Cockpit;

	public ParticleSystem ChargeGlow;
	public ParticleSystem RegGlow;
	public ParticleSystem RegGlowSmall;
	public ParticleSystem DamageSmoke;
	public ParticleSystem DamageElectro;

	public GameObject DisableExplosion;
	public AudioClip DisableSound;

	public GameObject FallExplosion;
	public AudioClip FallExplosionSound;

	public GameObject ForceField;

	private Transform _parentTransform;
	private LineRenderer _lightning;
	private float _chargeTime;
	private float _downTime;

	private float _forcefieldTime;

	private bool _falling;
	private bool _finalExplosionPlayed;

	private float _step;
	private float _ramp = .5f;
	private float _rampVelocity;
	private float _accelerateTime = 20;

	private bool _firstUpdate = true;

	void Start()
	{
		_step = 0;
		_ramp = .5f;
		_rampVelocity = 0;
		// Start resets the fall values; _accelerateTime becomes 3, replacing the field's 20.
		_accelerateTime = 3;
		_parentTransform = transform.parent.transform;
		_lightning = GetComponentInChildren<LineRenderer>();
		_lightning.SetPosition(0, transform.position);
		_lightning.SetPosition(1, Cockpit.transform.position);
		
		_lightning.renderer.enabled = true;
		Cockpit.RegisterReactor(this);

		ChargeGlow.gameObject.SetActive(false);
		RegGlowSmall.gameObject.SetActive(false);
		ForceField.SetActive(false);
		// Health is captured here, so StartCharging and DowntimeEnd refill to the starting value.
		HealthOriginal = health;
	}

	// Update is called once per frame
	void Update()
	{
		_lightning.SetPosition(0, transform.position);
		_lightning.SetPosition(1, Cockpit.transform.position);
		if (!_destroyed)
		{
			if (_chargeTime > 0)
			{
				_chargeTime -= Time.deltaTime;
				if (_chargeTime <= 0)
				{
					DoneCharging();
				}
			}
			if (_downTime > 0)
			{
				_downTime -= Time.deltaTime;
			}
			if (_forcefieldTime > 0)
			{
				// The tint goes from white, with 0.5 s left, to black at zero, because t is time
				// times 2; 0.25 s left gives mid grey.
				ForceField.renderer.material.SetColor("_TintColor", Color.Lerp(Color.black, Color.white, _forcefieldTime * 2));
				_forcefieldTime -= Time.deltaTime;
				if (_forcefieldTime <= 0)
				{
					ForceField.SetActive(false);
				}
			}
		}
		else if (_falling)
		{
			// It falls until the parent drops past y -4; the final explosion starts once it is
			// below y 4.
			if (_parentTransform.position.y > -4)
			{
				if (!_finalExplosionPlayed)
				{
					if (_parentTransform.position.y < 4)
					{
						_finalExplosionPlayed = true;
						StartCoroutine(FinalExplode().GetEnumerator());
					}
				}
				transform.RotateAround(_parentTransform.position, _parentTransform.forward, Time.deltaTime * _step);
				transform.RotateAround(_parentTransform.position, _parentTransform.up, Time.deltaTime * _step);
				// _ramp eases toward 500 and _step accumulates it, so the spin rate and the fall
				// speed both keep rising.
				_ramp = Mathf.SmoothDamp(_ramp, 500, ref _rampVelocity, _accelerateTime);
				_step += Time.deltaTime * _ramp;
				_parentTransform.position += Vector3.down * _step * Time.deltaTime;
			}
		}
	}

	protected override void BeforeTakeDamage(ref float damage, Vector3 point)
	{
		// Damage lands only during a charge; any other hit is set to zero through the ref
		// parameter before it is applied.
		if (_chargeTime <= 0)
		{
			ForceField.SetActive(true);
			_forcefieldTime = 0.5f;
			damage = 0;
		}
	}

	protected override void OnTakeDamage(float damage, Vector3 point)
	{
		// Zeroed hits skip the electric effect and the sound.
		if (damage > 0)
		{
			if (!DamageElectro.isPlaying)
			{
				DamageElectro.Play();
			}
			AudioUtil.PlayClipAtPoint(DisableSound, Camera.main.transform.position, 1);
		}
	}

	public override void OnKill(bool playerKill)
	{
		if (!DamageSmoke.isPlaying)
		{
			DamageSmoke.Play();
		}
		ChargeGlow.gameObject.SetActive(false);
		RegGlowSmall.gameObject.SetActive(true);
		StartCoroutine(DoDisableExplosion().GetEnumerator());

		// Only a kill during a charge cancels it, tells the cockpit, and sets _downTime from
		// Cockpit.ReactorDowntime.
		if (_chargeTime > 0)
		{
			_chargeTime = 0;
			StopCharging();
			Cockpit.ReactorDestroyed();
			_downTime = Cockpit.ReactorDowntime;
		}
	}

	IEnumerable DoDisableExplosion()
	{
		yield return new WaitForSeconds(.2f);
		yield return new WaitForSeconds(.2f);
		_lightning.SetWidth(.5f, 1);
		_lightning.SetColors(Color.grey, Color.grey);
	}

	public void StartCharging(float time)
	{
		_chargeTime = time;
		_lightning.SetColors(Color.red, Color.red);
		ChargeGlow.gameObject.SetActive(true);
		RegGlow.gameObject.SetActive(false);
		health = HealthOriginal;
	}

	public void DoneCharging()
	{
		ChargeGlow.gameObject.SetActive(false);
		RegGlow.gameObject.SetActive(true);
		Cockpit.FireDeathRay(this);
	}

	public void StopCharging()
	{
		ChargeGlow.Stop();
		_lightning.SetColors(Color.white, Color.white);
	}

	public void DowntimeEnd()
	{
		RegGlow.gameObject.SetActive(true);
		RegGlowSmall.gameObject.SetActive(false);
		_lightning.SetWidth(2, 4);
		_lightning.SetColors(Color.white, Color.white);
		_destroyed = false;
		health = HealthOriginal;
	}

	public void DoKill(float fallDelay)
	{
		_lightning.renderer.enabled = false;
		// The parent is pushed 20 units forward in z before the fall.
		_parentTransform.position +=  Vector3.forward * 20;
		StartCoroutine(Kill(fallDelay).GetEnumerator());
	}

	IEnumerable Kill(float fallDelay)
	{
		// Unparenting the reactor's parent stops it from following its former parent while it
		// waits and falls.
		transform.parent.parent = null;
		yield return new WaitForSeconds(fallDelay);

		_falling = true;
	}

	IEnumerable FinalExplode()
	{
		Vector3 explosionOrigin = _parentTransform.position + (Vector3.down * 2);
		explosionOrigin.z = 5;

		AudioUtil.PlayClipAtPoint(FallExplosionSound, Camera.main.transform.position, 1);
		ObjectPool.NewObject(FallExplosion, explosionOrigin + (Vector3.down * 3), Quaternion.identity);
		yield return new WaitForSeconds(0.2f);
		ObjectPool.NewObject(FallExplosion, explosionOrigin + Vector3.down + Vector3.left, Quaternion.identity);
		yield return new WaitForSeconds(0.2f);
		ObjectPool.NewObject(FallExplosion, explosionOrigin + Vector3.up, Quaternion.identity);
		yield return new WaitForSeconds(1.0f);
		// The whole parent object is destroyed instead of being returned to a pool.
		Destroy(transform.parent.gameObject);
	}
}
