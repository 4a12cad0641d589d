/*
 * Keeps per-level shot, building and money counters in a singleton. The first access creates it
 * from the StatsManager resource and resets it. startNewLevel clears the counters and records the
 * profile's current money as the level's starting money.
 */
using UnityEngine;

public class StatsManager : MonoBehaviour {

	private static StatsManager _instance;
	public static StatsManager instance {
		get {
			if(_instance == null) {
				GameObject newStatsManager = (GameObject)Instantiate(Resources.Load("StatsManager"));
				_instance = newStatsManager.GetComponent<StatsManager>();
				_instance.reset();
			}

			return _instance;
		}
		private set {
			_instance = value;
		}
	}

	//money
	public int MoneyStartLevel { get; set; }
	public int MoneySpent { get; set; }
	public int MoneySpentExpendables { get; set; }

	//missiles stuff
	private int _shotsFired;
	private int _shotsHit;
	
	public int levelAccuracy {
		// Integer percentage; for example, 7 hits of 9 shots gives 77, and no shots gives 0.
		get { return _shotsFired > 0? _shotsHit*100/_shotsFired : 0;	}
	}
	
	private int _buildingsLost;
	public int initialBuildings { get; set; }
				
	public int levelBuildings {
		// For example, 20 initial buildings with 3 lost gives 85. initialBuildings must be above
		// zero first, as LevelManager.Start sets it from its count.
		get { return ((initialBuildings - _buildingsLost)*100/initialBuildings); }
	}
	
	public void reset()
	{			
		startNewLevel();
	}

	public void startNewLevel() {
		_shotsFired = 0;
		_shotsHit = 0;
		_buildingsLost = 0;
		
		MoneyStartLevel = (int)Profiles.Current.Money;
		MoneySpent = 0;
		MoneySpentExpendables = 0;
	}
	
	public void registerShot(bool onTarget) {
		_shotsFired++;
		if(onTarget) {
			_shotsHit++;
		}
	}

	public void registerBuildingDestroyed() {
		_buildingsLost++;
	}
}
