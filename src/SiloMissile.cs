using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's missile: speeds up from the silo to the tapped point and explodes there, hurting
/// every target in its blast. Speed, damage and blast size grow with the upgrades.
/// </summary>
public class SiloMissile : MonoBehaviour {
	public float StartSpeed = 10f;
	public float Acceleration = 60f;
	public float Damage = 1f;
	public float Radius = 3f;

	public GameObject Explosion;
	public AudioClip ExplosionSound;
	/// <summary>
	/// Pays a kill's money; without it the money is paid at once.
	/// </summary>
	public GameObject MoneyCube;

	private Vector3 _target;
	private Vector3 _direction;
	private float _speed;
	private float _acceleration;
	private float _damage;
	private float _radius;
	private bool _flying;

	public void Init(Vector3 target) {
		_target = target;
		_direction = target - transform.position;
		_direction.Normalize();

		// The upgrade effects are percentages on top of the base values.
		_speed = StartSpeed;
		_acceleration = Acceleration * (1f + Upgrades.Get(UpgradeType.MissileSpeed).Effect / 100f);
		_damage = Damage * (1f + Upgrades.Get(UpgradeType.MissileDamage).Effect / 100f);
		_radius = Radius * (1f + Upgrades.Get(UpgradeType.MissileArea).Effect / 100f);
		// The MegaBlast power-up widens the blast while it runs.
		PowerUpEffect megaBlast = GameManager.instance.getPowerUpIfActive(typeof(MegaBlast));
		if (megaBlast != null) {
			_radius *= megaBlast.effectValue;
		}

		transform.LookAt(target);
		_flying = true;
	}

	public void Update() {
		if (!_flying) {
			return;
		}

		_speed += _acceleration * Time.deltaTime;
		transform.position = Vector3.MoveTowards(transform.position, _target, _speed * Time.deltaTime);
		if (transform.position == _target) {
			Explode();
		}
	}

	private void Explode() {
		_flying = false;

		AudioUtil.PlayClipAtPoint(ExplosionSound, Camera.main.transform.position, 1f);
		if (Explosion != null) {
			ObjectPool.NewObject(Explosion, _target, Quaternion.identity);
		}

		// Buildings are not hurt; a target with several colliders is hit once.
		List<TargetObject> targets = Physics.OverlapSphere(_target, _radius)
			.Select(c => c.GetComponent<TargetObject>())
			.Where(t => t != null && !t.IsImmune())
			.Distinct()
			.ToList();

		PowerUpManager powerUps = FindObjectOfType<PowerUpManager>();
		int kills = 0;
		int killPoints = 0;
		foreach (TargetObject target in targets) {
			HitResult hit = target.TakeDamage(_damage, _target);
			if (!hit.Killed) {
				continue;
			}

			if (hit.Points > 0) {
				GameManager.instance.addPoints(hit.Position, hit.Points, 0f);
			}
			if (hit.Money > 0) {
				PayMoney(hit.Position, hit.Money);
			}
			if (target.IsEnemy) {
				kills++;
				killPoints += hit.Points;
				if (powerUps != null) {
					powerUps.spawnPowerUp(hit.Position, _direction);
				}
			}
		}

		StatsManager.instance.registerShot(targets.Count > 0);

		if (kills >= 2) {
			PopupTitleType title = kills == 2 ? PopupTitleType.DoubleKill : (kills == 3 ? PopupTitleType.TripleKill : PopupTitleType.MultiKill);
			GameManager.instance.GameplayGUI.ShowSkillshot(_target, title, killPoints);
		}

		PoolObject pooled = GetComponent<PoolObject>();
		if (pooled != null) {
			pooled.SendBackToPool();
		} else {
			Destroy(gameObject);
		}
	}

	private void PayMoney(Vector3 position, int money) {
		if (MoneyCube == null) {
			GameManager.instance.GameplayGUI.ShowPopupMoney(position, money, true);
			return;
		}
		GameObject cube = ObjectPool.NewObject(MoneyCube, position, Quaternion.identity);
		cube.GetComponent<MoneyCube>().init(_direction, money);
	}
}
