/*
 * Spawns power-up pickups and keeps at most one effect component per effect type on this object.
 * spawnPowerUp uses a chance counter that grows with each miss. startPowerUpEffect adds or reuses
 * the component and runs it, then registers it, extends the running one, or destroys it at once if
 * it has no duration. endPowerUpEffect removes one effect; endAllPowerUps asks each active effect
 * to end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PowerUpManager : MonoBehaviour {

	private Dictionary<Type,PowerUpEffect> activeEffects = new Dictionary<Type, PowerUpEffect>();

	public GUIStyle textStyle;
	private GUIStyle _textStyleShadow;
	private GUIStyle _textStyleLeft;
	private GUIStyle _textStyleLeftShadow;
	
	private int _spawnChance;
	public GameObject[] powerUps;
	public GameObject NukePowerUp;

	// Use this for initialization
	public void Start () {
		GameManager.instance.RegisterPowerUpManager(this);

		_textStyleShadow = new GUIStyle(textStyle);
		_textStyleShadow.normal.textColor = Color.black;

		_textStyleLeft = new GUIStyle(textStyle);
		_textStyleLeft.alignment = TextAnchor.MiddleLeft;
		
		_textStyleLeftShadow = new GUIStyle(_textStyleShadow);
		_textStyleLeftShadow.alignment = TextAnchor.MiddleLeft;
	}

	public void spawnPowerUp(Vector3 position, Vector3 direction) {
		//spawn power ups when the chance is right
		if( _spawnChance + UnityEngine.Random.Range(-70, 0) >= 20) {
			GameObject puCube = ObjectPool.NewObject(Profiles.Current.TutorialNuke ? powerUps[UnityEngine.Random.Range(0,powerUps.Length)] : NukePowerUp, position, Quaternion.identity);
			puCube.GetComponent<PowerUpCube>().init(this, direction);	
			_spawnChance = 0;
		} else {
			_spawnChance += 1;	
		}
	}

	public void startPowerUpEffect(PowerUpEffect powerUpEffect) {
		PowerUpEffect alreadyRunningEffect = getPowerUpIfActive(powerUpEffect.GetType());
		
		//instanciate the power up if it isn't running already
		PowerUpEffect activeEffect = alreadyRunningEffect;
		// A type that is already active reuses its component, so a second pickup runs
		// executeEffect again on the same instance.
		if(activeEffect == null) {
			activeEffect = (PowerUpEffect)base.gameObject.AddComponent(powerUpEffect.GetType());
			activeEffect.init(this);
		}

		GameManager.instance.GameplayGUI.ShowBuffAnnouncement(activeEffect.powerName);
		activeEffect.executeEffect();		
		
		// Timed effects are registered and shown as a buff on first pickup; a repeat pickup adds
		// the duration to the running instance instead. Effects with no duration are destroyed
		// right after executing.
		if(activeEffect.duration > 0) {
			if(alreadyRunningEffect == null) {
				activeEffects.Add(activeEffect.GetType(), activeEffect);
				GameManager.instance.GameplayGUI.AddBuff(activeEffect);
			} else {
				activeEffect.addDuration(activeEffect.duration);
			}
		} else {
			Destroy(activeEffect);
		}
	}

	public void endAllPowerUps() {
		foreach(KeyValuePair<Type, PowerUpEffect> kvp in activeEffects) {
			kvp.Value.endEffect();
		}
	}

	/// <summary>
	/// Removes the dictionary entry for the passed effect's type, then destroys the passed
	/// component.
	/// </summary>
	public void endPowerUpEffect(PowerUpEffect powerUpEffect) {
		PowerUpEffect activePowerUpEffect = getPowerUpIfActive(powerUpEffect.GetType());
		activeEffects.Remove(activePowerUpEffect.GetType());
		Destroy(powerUpEffect);
	}

	public PowerUpEffect getPowerUpIfActive(Type powerUpType) {
		PowerUpEffect activeEffect = null;
		activeEffects.TryGetValue(powerUpType, out activeEffect);
		return activeEffect;
	}
	
}
