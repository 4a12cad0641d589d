/*
 * A building with a health bar that can be repaired, damaged and destroyed. init scales health by
 * difficulty and level. Damage that leaves health above zero updates the smoke. The first drop to
 * zero or below reports the loss to the level manager and stats and explodes now or after a delay.
 * Smoke has three levels by health fraction. The static SmokeCount tracks smoke effects so low
 * quality mode can cap them.
 */
using UnityEngine;

public class Targetable : MonoBehaviour
{
	
	public ProgressBar2D health;
	public GameObject explosion, smoke, smokeLight, smokeDemo;
	int _smokeLevel = 0;
	GameObject _smoke;
	bool _destroyed;
	LevelManager _levelManager;
	/// <summary>
	/// Shared by all buildings. It goes up when a level 1 or 2 smoke spawns and down when that
	/// smoke is stopped, replaced or removed on explosion.
	/// </summary>
	public static int SmokeCount = 0;
	
	public AudioClip explosionSound;
	
	public virtual bool IsSilo{
		get{return false;}
	}
	public void init(LevelManager levelManager) {
		if (Levels.Current.Difficulty == Difficulty.Easiest) 
		{
			// This compounds with LifeMod below: max 100 on Easiest with LifeMod 2 becomes 300.
			health.maxValue *= 1.5f;
			health.value = health.maxValue;
		}
		_destroyed = false;
		
		_smokeLevel 	= 0;
		_levelManager 	= levelManager;
		health.maxValue *= (float)Levels.Current.LifeMod;
		health.value 	= health.maxValue;
	}
	
	public void repair(float fraction) {
		
		// Heals a fraction of max health, clamped to 0..max. With max 200, value 50 and fraction
		// 0.5, health becomes 150.
		health.value = Mathf.Clamp(health.value + health.maxValue * fraction, 0f, health.maxValue);
		
		setSmoke();
	}
	
	public void takeDamage (float damage) {
		takeDamage(damage,0);
	}
	
	public void takeDamage (float damage, float explodeDelay) {
		health.value -= damage;
		
		if (health.value <= 0){
			// Health can stay at or below zero before a delayed Explode runs, so this flag stops a
			// second report.
			if (!_destroyed){
				_destroyed = true;
				_levelManager.targetableDestroyed(this);
				StatsManager.instance.registerBuildingDestroyed();
				if (explodeDelay > 0)
					Invoke("Explode", explodeDelay);
				else
					Explode();
			}
		}
		else
			setSmoke();
	}
	
	void Explode(){
		
		// A level 0 smoke was counted down when it was stopped, so it isn't counted again.
		if (_smoke != null && _smokeLevel != 0)
			SmokeCount--;
		Destroy(_smoke);
		
		if (!GameSettings.LowQuality){
			Vector3 oVec = transform.position;
			oVec.y = -1.8f;
			// Outside low quality, the demolition smoke replaces the damage smoke at ground
			// height.
			_smoke = (GameObject)Instantiate(smokeDemo, oVec, Quaternion.identity);
			_smoke.transform.Rotate(270,0,0);
		}
		
		
		AudioUtil.PlayClipAtPoint(explosionSound,
			Camera.main.transform.position, 1);
		
		ObjectPool.NewObject(explosion, this.transform.position,
			this.transform.rotation);
		
		if ( this.transform.position.y > 4)
		{
			// Buildings above height 4 get a second explosion midway between their height and -4.
			// At y 10, the offset is -7, placing it at y 3.
			Vector3 offset = new Vector3( 0,-(this.transform.position.y+4)/2, 0);
			ObjectPool.NewObject(explosion, this.transform.position + offset,
				this.transform.rotation);
		}
		
		
		Destroy(gameObject);
	}
	
	void setSmoke(){
		int previousSmokeLevel = _smokeLevel;
		
		// With max 100: health 40 gives level 2, 69 gives level 1, and 70 gives level 0.
		if (health.value <= health.maxValue*.4)
			_smokeLevel = 2;
		else if (health.value < health.maxValue * 0.7)
			_smokeLevel = 1;
		else _smokeLevel = 0;
		
		if (_smokeLevel != previousSmokeLevel){
			if (_smoke != null){
				if (_smokeLevel == 0){
					ParticleSystem p = _smoke.GetComponent<ParticleSystem>();
					// Back at level 0, the smoke is left to stop emitting instead of being
					// destroyed, and it is counted down now.
					p.loop = false;
					SmokeCount--;
				}
				else {
					Destroy(_smoke);	
					// A smoke left to fade at level 0 was counted down already.
					if (previousSmokeLevel != 0)
						SmokeCount--;
				}
			}
			
			// Outside low quality, smoke always spawns. In low quality it spawns only while fewer
			// than 3 are counted.
			if (!GameSettings.LowQuality || SmokeCount<3){ // show only 3 smokes at a time
				if (_smokeLevel == 1){
					_smoke = (GameObject)Instantiate(smokeLight,
						transform.position+ new Vector3(0, -1.0f, 3.7f), Quaternion.identity);
					_smoke.transform.Rotate(270, 270, 0);
					ParticleSystem p = _smoke.GetComponent<ParticleSystem>();
					// Random rotation and lifetime keep neighbouring smokes from looking
					// identical.
					p.startRotation = Random.Range(0, 360);
					p.startLifetime *= Random.Range(0.6f, 1.4f);
					SmokeCount++;
				}
				else if (_smokeLevel == 2){
					_smoke = (GameObject)Instantiate(smoke,
						transform.position+ new Vector3(0, -1.8f, 3.7f), Quaternion.identity);
					_smoke.transform.Rotate(270, 270, 0);
					SmokeCount++;
				}
			}
		}
	}
	
	public virtual void UpdateForUpgrades()
	{
		// A BuildingLife effect of 25 multiplies max health by 1.25. The start and current values
		// are reset to the new max.
		float percentAddLife = 1.0f + (((float)Upgrades.Get (UpgradeType.BuildingLife).Effect)/100.0f);
		health.maxValue *= percentAddLife;
		health.startValue = health.maxValue;
		health.value = health.maxValue;
	}
}
