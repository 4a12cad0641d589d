/*
 * Runs one level from setup to win or loss. Start picks the level instance by index, deactivates
 * the others, creates the soundtrack and gathers every Targetable, counting silos separately.
 * OnGUIReady shows either the shop or the game; StartPlaying only sets a flag, which Update turns
 * into the first stage coroutine. Each stage runs optional intro talk, title waits, then
 * startStage and Playing. Update then ends the level as lost when all silos are gone or the stage
 * reports a loss. When the stage stops running, Update advances the index and starts the next
 * stage or the win sequence.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelManager : MonoBehaviour {
	/// <summary>
	/// Filled at Start with every Targetable, silos included; targetableDestroyed removes entries,
	/// so the list holds what still stands.
	/// </summary>
	public List<Targetable> buildings {
		get;
		private set;
	}
	/// <summary>
	/// The subset of buildings that are exactly of type Silo; PlayerManager picks its firing silo
	/// from this list.
	/// </summary>
	public List<Silo> silos {
		get;
		private set;
	}

	public AudioSource Soundtrack;

	//debug stuff
	public int debugNukes;
	public bool debugShowShop;
	public int debugUpgradeLevel;
	public int debugPoints;
	public int debugLevelIndex;
	public int debugCityOrder;
	public Difficulty debugDifficulty;

	public LevelInstanceManager[] levelInstances;

	public GameObject MoneyObjectPrefab;

	private LevelInstanceManager _levelInstance;
	
	public bool isStartingStage { 
		get { return _isStartingStage; }
	}
	private GameStage _currentStage;
	private AudioSource _audio;
	
	private int _stageIndex;
	private bool _startFirstStage;
	private bool _isStartingStage;

	public bool Playing {
		get;
		set;
	}
	private float _timeScaleBeforePause;
	private bool _paused;
	public bool Paused {
		get { return _paused; }
		// A repeated set to the same value does nothing, so a second pause cannot save 0 as the
		// scale to restore; unpausing brings back the scale in force at pause time, for example 1.
		set {
			if (value != _paused) {
				_paused = value;
				
				if (_paused) {
					_timeScaleBeforePause = Time.timeScale;
					Time.timeScale = 0;
				} else {
					Time.timeScale = _timeScaleBeforePause;
				}
			}
		}
	}
	
	public AudioClip theme;

	public AudioClip startSound;

	//helpers for keeping track of things
	private int _targetablesLeft;
	/// <summary>
	/// When this reaches zero, Update ends the level through the lose path.
	/// </summary>
	private int _silosLeft;

	private bool _showShop;

	//balloons
	public GameObject BarrageBalloon;
	private List<BarrageBalloon> _balloons;

	public bool ShowingDialog;

	/// <summary>
	/// Registers with GameManager in Awake so the registration exists before Start. In debug mode
	/// it fills Levels.Current from the debug fields and prepares it for Start to read.
	/// </summary>
	public void Awake() {
		GameManager.instance.RegisterLevelManager(this);
		
		//in debugmode set a debug profile for the game
		if(GameManager.DebugMode) {
			Levels.Current = new Level(debugLevelIndex, ""+debugDifficulty);
			Levels.Current.Difficulty = debugDifficulty;
			Levels.Current.Index = debugLevelIndex;
			Levels.Current.City = new City("Debug", debugCityOrder, "");
			Levels.Current.City.DescriptionFB = "The massive rocket ambush on the Wake Island Secret Military Base was thwarted!";
			Levels.Current.Completed = true;
			Levels.Current.Stars = 1;
			
			Levels.Current.PrepareForPlay();
		}
	}

	// Use this for initialization
	public void Start () {
		int levelIndex = GameManager.DebugMode ? debugLevelIndex : Levels.Current.Order;
		if(levelInstances.Length < levelIndex) {
			Debug.Log("Level not found");
		}
		_levelInstance = levelInstances[levelIndex];
		_levelInstance.Init();

		// Deactivates every other LevelInstanceManager in the scene, so only the chosen instance
		// stays live.
		foreach(LevelInstanceManager level in FindObjectsOfType<LevelInstanceManager>()) {
			if(level != _levelInstance) {
				level.gameObject.SetActive(false);
			}
		}
		
		//make sure the stats are reset for the level
		StatsManager.instance.startNewLevel();

		//create the soundtrack
		_audio = (AudioSource)Instantiate(Soundtrack, Camera.main.transform.position, Quaternion.identity);
		GameManager.instance.GameSettings.MusicSource = _audio;

		if(_levelInstance.StageCount() == 0) {
			Debug.Log("No stages found");
		}

		// Only levels with 3 to 9 stages get the money launcher, on their last stage; for example,
		// 5 stages puts it on stages[4].
		if(Levels.Current != null && Levels.Current.HasMoneyBlimp()) {
			if(_levelInstance.StageCount() > 2 && _levelInstance.StageCount() < 10) { //not sure about this, but might be a nice change, just don't want it in the first and last levels
				_levelInstance.stages[_levelInstance.StageCount() - 1].AddMoneyLauncher(MoneyObjectPrefab);
			}	
		}


		ObjectPool.instance.Init();
		
		buildings = new List<Targetable>();
		silos = new List<Silo>();
		_balloons = new List<BarrageBalloon>();
		// Each Targetable gets this manager and is counted. The exact type comparison means a
		// subclass of Silo would count as a building but not as a silo.
		foreach(Targetable targetable in FindObjectsOfType(typeof(Targetable))) {
			targetable.init(this);
			buildings.Add(targetable);
			if(targetable.GetType() == typeof(Silo)) { //game specific
				silos.Add((Silo)targetable);
				_silosLeft++;
			}
			_targetablesLeft++;
		}
		
		// StatsManager turns this starting count into the levelBuildings percentage.
		StatsManager.instance.initialBuildings = _targetablesLeft;
		
		if(GameManager.DebugMode) {
			GameManager.instance.Nukes = debugNukes;
		}
	}

	/// <summary>
	/// Resets the shared smoke counter, then chooses shop or game. In debug mode the choice comes
	/// from debugShowShop; otherwise the shop appears once any level has been completed. If the
	/// shop is shown, StartPlaying is not called here.
	/// </summary>
	public void OnGUIReady() {
		Targetable.SmokeCount = 0;
		
		if(GameManager.DebugMode) {
			if(debugUpgradeLevel > 0) {
				Profiles.Current.Upgrades.SetAll(debugUpgradeLevel);				
			}

			if(debugShowShop) {
				_showShop = true;
			}
		} else if(GameManager.instance.Levels.TotalCompleted > 0) {
			//show the shop for levels > 1
			_showShop = true;
		}
		
		if(_showShop) {
			GameManager.instance.GameplayGUI.ShowShop();
		} else {
			GameManager.instance.GameplayGUI.ShowGame();
			StartPlaying();
		}
	}

	/// <summary>
	/// Applies upgrade effects, shows the progress bars and turns FPS logging on. The first stage
	/// starts on the next Update through _startFirstStage, not here.
	/// </summary>
	public void StartPlaying() {
		//update the targetables if upgrades have some effect
		foreach(Targetable targetable in FindObjectsOfType<Targetable>()) {
			targetable.UpdateForUpgrades();
		}

		//lets the bars know they need to be displayed
		foreach(Targetable targetable in FindObjectsOfType(typeof(Targetable))) {
			foreach(ProgressBar2D pb in targetable.GetComponentsInChildren(typeof(ProgressBar2D))) {
				pb.Show = true;  
			}
		}

		FindObjectOfType<FPS>().Log = true; //turn logging on

		_startFirstStage = true;
	}

	/// <summary>
	/// Keeps the counters and lists in step; removing silos here is what lets Update detect that
	/// all silos are lost.
	/// </summary>
	public void targetableDestroyed(Targetable targetable) {
		_targetablesLeft--;
		buildings.Remove(targetable);
		if(targetable.GetType() == typeof(Silo)) {
			_silosLeft--;
			silos.Remove((Silo)targetable);
		}
	}

	//laat all land fade out music
	private bool _isMusicFading;
	private float _musicLerp;
	
	// Update is called once per frame
	public void Update () {

		if(_isMusicFading) {
			// _musicLerp grows by 0.01 per second, and each frame volume moves toward 0 by that
			// fraction of what remains, so the fade speeds up. Lerp clamps at 1, so volume reaches
			// exactly 0 after about 100 seconds at the latest, and the fade stops.
			_musicLerp += (Time.deltaTime * 0.01f);
			_audio.volume = Mathf.Lerp(_audio.volume, 0, _musicLerp);
			if(_audio.volume == 0) {
				_isMusicFading = false;
			}
		}

		if(_startFirstStage) {
			// Clearing the flag first makes the first stage coroutine start only once, with
			// _stageIndex still 0.
			_startFirstStage = false;
			StartCoroutine(StartStageBeforeTalk().GetEnumerator());	
		}
		
		if(!Playing)
			return;

		if(_currentStage == null) {
			return;
		}
		
		// Both end checks call doEnd, which sets Playing to false before its yield, so the next
		// frame returns early instead of starting it again.
		if(_silosLeft == 0) {
			StartCoroutine(doEnd().GetEnumerator());
			return;
		}
		
		//STAGE LOST LOGIC
		if(_currentStage.HasLost) {
			Debug.Log("LOST: STAGE LOSE CONDITION");
			StartCoroutine(doEnd().GetEnumerator());
			return;
		}

		// StartStageBeforeTalk sets _isStartingStage before its first yield and doNextlevel clears
		// Playing at once, so the index advances only one step per finished stage.
		if(_currentStage.isRunning || isStartingStage)
			return;
		
		_stageIndex += 1;
		
		// For example, with 4 stages, finishing index 3 moves the index to 4, and the win path
		// runs.
		if(_stageIndex >= _levelInstance.StageCount()) {
			StartCoroutine(doNextlevel().GetEnumerator());
		} else {
			StartCoroutine(StartStageBeforeTalk().GetEnumerator());
		}
	}

	/// <summary>
	/// Win path. Play stops at once; after half a second the bars hide, power-ups end and the music
	/// fades. The end talk then runs after its delay, or WinStageTalkComplete is called directly.
	/// </summary>
	IEnumerable doNextlevel() {
		FindObjectOfType<FPS>().Log = false;
		Playing = false;

		//wait a bit before stats get reset
		yield return new WaitForSeconds(0.5f);

		//hide the bars
		foreach(Targetable targetable in FindObjectsOfType(typeof(Targetable))) {
			foreach(ProgressBar2D bar in targetable.GetComponentsInChildren(typeof(ProgressBar2D))) {
				bar.Show = false;  
			}
		}

		PowerUpManager puManager = (PowerUpManager)FindObjectOfType(typeof(PowerUpManager));
		puManager.endAllPowerUps();

		_isMusicFading = true;

		yield return new WaitForSeconds(0);

		if(_levelInstance.GetEndTalk().Count > 0) {
			yield return new WaitForSeconds(_levelInstance.EndTalkDelay);
			GameManager.instance.GameplayGUI.InGamePanel.Hide();
			GamePlayTalk.StartTalk(_levelInstance.GetEndTalk(), WinStageTalkComplete);
		} else {
			WinStageTalkComplete();
		}
	}

	/// <summary>
	/// Copies points, the stage reached and the accuracy and building percentages into the level
	/// stats. On this path StageReached equals the stage count.
	/// </summary>
	public void WinStageTalkComplete() {
		Levels.Current.Stats.Points = GameManager.instance.points;
		Levels.Current.Stats.StageReached = _stageIndex;
		Levels.Current.Stats.Accuracy = StatsManager.instance.levelAccuracy;
		Levels.Current.Stats.Buildings = StatsManager.instance.levelBuildings;
		
		GameManager.instance.GameplayGUI.ShowWinScreen();
	}
	
	/// <summary>
	/// Lose path. Everything runs before the single yield, so the lose screen appears in the same
	/// frame. StageReached is the index of the stage in progress, and Completion comes from the
	/// level instance.
	/// </summary>
	IEnumerable doEnd() {

		FindObjectOfType<FPS>().Log = false;
		Playing = false;
		_currentStage.StopStage();
		
		_isMusicFading = true;
		
		Levels.Current.Stats.Points = GameManager.instance.points;
		Levels.Current.Stats.StageReached = _stageIndex;
		Levels.Current.Stats.Completion = _levelInstance.Completion;
		
		GameManager.instance.GameplayGUI.ShowLoseScreen();

		yield return new WaitForSeconds(0);
	}

	/// <summary>
	/// Destroys the previous stage object, fetches the stage at _stageIndex and tops up the
	/// balloons. If there is intro talk, it waits 1 s, hides the in-game panel and passes
	/// StartStageTalkComplete as the callback for when the talk ends.
	/// </summary>
	IEnumerable StartStageBeforeTalk() {
		_isStartingStage = true;
		if(_currentStage != null)
			Destroy(_currentStage.gameObject);
		
		_currentStage = _levelInstance.GetStage(_stageIndex);

		refreshBalloons();

		if(_currentStage.GetIntroTalk().Count > 0) {
			yield return new WaitForSeconds(1);
			GameManager.instance.GameplayGUI.InGamePanel.Hide();
			GamePlayTalk.StartTalk(_currentStage.GetIntroTalk(), StartStageTalkComplete);
		} else {
			StartStageTalkComplete();
		}

		yield return new WaitForSeconds(0);
	}

	public void StartStageTalkComplete() {
		StartCoroutine(StartStageAfterTalk().GetEnumerator());
	}

	IEnumerable StartStageAfterTalk() {

		// The first stage shows the level title, plays the start sound after 0.7 s and waits 4.5 s
		// in all; later stages wait 1 s.
		if(_stageIndex == 0) {
			GameManager.instance.GameplayGUI.StartLevelTitle();
			yield return new WaitForSeconds(0.7f);
			if(startSound != null) {
				AudioUtil.PlayClipAtPoint(startSound, Camera.main.transform.position, 0.7f);
			}
			yield return new WaitForSeconds(3.8f);
		} else {
			yield return new WaitForSeconds(1);	
		}
		
		// The stage title is 1-based, so index 0 shows as stage 1.
		GameManager.instance.GameplayGUI.ShowStageTitle(_stageIndex + 1);

		System.GC.Collect();

		yield return new WaitForSeconds(1.75f);

		GameManager.instance.GameplayGUI.InGamePanel.Show();
				
		// The stage starts before _isStartingStage is cleared, so Update never sees the new stage
		// as not running while the flag is off.
		_currentStage.startStage();
		Playing = true;

		// Music starts only if it is not already playing, so it continues across stages.
		if(!_audio.isPlaying) {
			_audio.Play();
		}
		_isStartingStage = false;

		//record data about how quickly the first stage is finished
		if(_stageIndex == 0) {
			GameManager.instance.StartFirstStageOfLevel();
		}
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so the delay runs in game time. The talk then starts with
	/// time frozen. UnPauseAfterTalk sets the scale to 1 rather than any earlier value and does not
	/// change Paused.
	/// </summary>
	public void PauseForTalk(List<Talk> talk, float delay) {
		StartCoroutine(DoPauseForTalk(talk, delay).GetEnumerator());
	}

	private IEnumerable DoPauseForTalk(List<Talk> talk, float delay) {
		yield return new WaitForSeconds(delay);
		Time.timeScale = 0;
		GamePlayTalk.StartTalk(talk, UnPauseAfterTalk);
	}

	public void UnPauseAfterTalk() {
		Time.timeScale = 1;
	}

	private void refreshBalloons() {
		// Runs only while the Balloons effect is positive and the BalloonStages effect is greater
		// than the stage index; for example, BalloonStages 2 covers stages 0 and 1. Each x from
		// Util.DistanceToPoints matches a _balloons slot by order. A slot is filled only when it
		// is empty or destroyed, so surviving balloons keep their index.
		if(Upgrades.Get(UpgradeType.Balloons).Effect > 0 && Upgrades.Get(UpgradeType.BalloonStages).Effect > _stageIndex) {
			float[] x = Util.DistanceToPoints(45, Upgrades.Get(UpgradeType.Balloons).Effect);
			int index = 0;
			foreach(float pos in x) {
				if(_balloons.Count <= index || _balloons[index] == null) {
					// Spawns at y -5 within 1 unit of the slot x, and targets a point up to 2
					// units off in x at a height of 8 to 14.
					Vector3 spawnPosition = new Vector3(pos + UnityEngine.Random.Range(-1f, 1f), -5, 3);
					Vector3 target = new Vector3(pos + UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(8f, 14f), 0);
					GameObject balloonObject = (GameObject)Instantiate(BarrageBalloon, spawnPosition, Quaternion.identity);
					float scale = UnityEngine.Random.Range(0.8f, 1.2f);
					balloonObject.transform.localScale = balloonObject.transform.localScale * scale;
					BarrageBalloon balloon = balloonObject.GetComponentInChildren<BarrageBalloon>();
					balloon.Init(index, target);
					// Slots are visited in order, so when the list is too short the index equals
					// Count and Add appends the new balloon at that index.
					if(_balloons.Count > index) {
						_balloons[index] = balloon;
					} else {
						_balloons.Add(balloon);
					}
				}
				index++;
			}
		}
	}
}
