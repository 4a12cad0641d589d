/*
 * A building that fires missiles. shootAt fires only when the reload bar is ready: it calls
 * Decrease on the bar, aims the launcher head and takes a missile from the object pool aimed at
 * the point. Update refills the bar each frame, faster in the starting stage or with Reload
 * active, and SlowMo's slowdown is cancelled out. UpdateForUpgrades scales reload time by
 * difficulty, upgrade and level, fills the capacity counter and raises health.
 */
using UnityEngine;

public class Silo : Targetable {
	
	public ProgressBar2D reload;
	public GameObject missile,LauncherHead;
	public override bool IsSilo{
		get{return true;}
	}
	
	public bool canFire {
		get{ return reload.IsReady;}	
	}

	public void shootAt(Vector3 point){
		
		if ( !canFire){
			return;
		}
		
		// reset reload bar
		reload.Decrease();
		
		// aim launcher head
		LauncherHead.transform.LookAt( point + (Vector3.forward*20));
		
		// instantiate missile on launcher head position
		GameObject oMissile = ObjectPool.NewObject(missile,
			LauncherHead.transform.position + Vector3.forward*5, this.transform.rotation );
		
		SiloMissile missileScript = oMissile.GetComponent<SiloMissile>();
		missileScript.Init(point); 
	}
	
	public void Start(){
		LauncherHead.transform.LookAt( new Vector3(0,20,0) + (Vector3.forward*20));
	}
	
	public void Update(){
		if ( reload.IsFull)
			return;
		
		float mod = 1f;
		
		// The starting stage refills four times as fast.
		if (GameManager.instance.LevelManager.isStartingStage)
			mod *=  4;
		
		PowerUpEffect pow = GameManager.instance.getPowerUpIfActive(typeof(Reload));
		
		if ( pow != null){
			mod *= pow.effectValue;
		}
		
		PowerUpEffect slowMo = GameManager.instance.getPowerUpIfActive(typeof(SlowMo));
		
		// Dividing by timeScale cancels the slowdown. At timeScale 0.5, mod doubles, so the bar
		// fills at real-time speed.
		if ( slowMo != null && Time.timeScale != 0){ // avoid dividing by zero
			mod /= Time.timeScale;
		}
		
		// The base rate is 2 per second. In the starting stage with a Reload effect of 1.5, it is
		// 2 × 4 × 1.5 = 12 per second.
		reload.value += Time.deltaTime * 2f * mod;
		
	}
	
	public override void UpdateForUpgrades()
	{
		if(Levels.Current.Difficulty == Difficulty.Easiest)
		{
			// Easiest shortens the reload by 10%, while Medium and Hard lengthen it by 25% and
			// 50%.
			reload.maxValue *= 0.9f;
		}
		else if(Levels.Current.Difficulty == Difficulty.Medium)
		{
			reload.maxValue *= 1.25f;
		}
		else if(Levels.Current.Difficulty == Difficulty.Hard)
		{
			reload.maxValue *= 1.50f;
		}

		// A SiloReload effect of 20 multiplies the reload by 0.8.
		reload.maxValue *= 1.0f - Upgrades.Get (UpgradeType.SiloReload).Effect / 100.0f;
		reload.maxValue *= (float)Levels.Current.ReloadMod;
		
		reload.counterMax = Upgrades.Get (UpgradeType.SiloCapacity).Effect;
		reload.counterStart = reload.counterMax;
		reload.Counter = reload.counterMax;
		
		// The override doesn't call the base method, so the building-life bonus is applied here
		// again.
		float percentAddLife = 1.0f + (((float)Upgrades.Get (UpgradeType.BuildingLife).Effect)/100.0f);
		health.maxValue *= percentAddLife;
		health.startValue = health.maxValue;
		health.value = health.maxValue;
	}
}
