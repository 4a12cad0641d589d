using System;
using System.Globalization;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Lives across scenes and holds the game's state: levels, profiles, settings and highscores, the
/// managers of the running level, and the score of the level being played.
/// </summary>
public class GameManager : MonoBehaviour {
	// Nuke damage at NukeDamage level 0, in the health units a missile hit takes. Bosses take a
	// tenth, as with the flak guns.
	private const float NukeBaseDamage = 10f;

	private static GameManager _instance;
	private static NumberFormatInfo _numberFormat;

	private AdManager _adManager;
	private PowerUpManager _powerUpManager;

	/// <summary>
	/// Created on first use and kept across scene loads. A destroyed instance counts as null, so
	/// the next use builds a fresh one.
	/// </summary>
	public static GameManager instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("GameManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<GameManager>();
				_instance.Init();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The developers' switch for playing a level scene on its own with LevelManager's debug level;
	/// off in a player, debug builds included.
	/// </summary>
	public static bool DebugMode { get { return false; } }

	public static bool Explosions { get { return true; } }

	public static bool Points { get { return true; } }

	public static bool ProgBars { get { return true; } }

	public Levels Levels { get; private set; }

	public Profiles Profiles { get; private set; }

	public GameSettings GameSettings { get; private set; }

	public HighscoresManager HighscoresManager { get; private set; }

	public LevelManager LevelManager { get; private set; }

	public GameplayGUI GameplayGUI { get; private set; }

	public AdManager AdManager {
		get {
			if (_adManager == null) {
				_adManager = AdManager.Singleton != null ? AdManager.Singleton : FindObjectOfType<AdManager>();
			}
			return _adManager;
		}
	}

	/// <summary>
	/// One-shot: the next main menu opens on the level page.
	/// </summary>
	public bool ShowMainLevelMenu { get; set; }

	public ObscuredInt points { get; private set; }

	public bool Playing {
		get { return LevelManager != null && LevelManager.Playing; }
	}

	/// <summary>
	/// Set by the win screen; a level that ends any other way leaves it false.
	/// </summary>
	public bool hasWon { get; set; }

	/// <summary>
	/// The points of the level last played, as LevelManager stored them when it ended.
	/// </summary>
	public int displayPoints {
		get {
			if (Levels.Current == null || Levels.Current.Stats == null) {
				return 0;
			}
			return Levels.Current.Stats.Points;
		}
	}

	/// <summary>
	/// Time.time when the current level's first stage started; -1 before that.
	/// </summary>
	public float FirstStageStartTime { get; private set; }

	public int Nukes {
		get {
			if (Profiles.Current == null) {
				return 0;
			}
			return Profiles.Current.Nukes;
		}
		set {
			Profiles.Current.Nukes = value;
			if (GameplayGUI != null) {
				GameplayGUI.UpdateNukes(value);
			}
		}
	}

	void Init() {
		FirstStageStartTime = -1;

		Levels = LevelList.GenerateLevels();
		Levels.ChallengeLevel = LevelList.GenerateChallenge();

		Profiles = new Profiles(Levels);
		Profiles.LoadProfiles();

		GameSettings = new GameSettings();
		HighscoresManager = new HighscoresManager(this);
	}

	/// <summary>
	/// Thousands grouped with dots like the GUI labels: 1234567 gives "1.234.567", 0 gives "0".
	/// </summary>
	public static string FormatPoints(int points) {
		if (_numberFormat == null) {
			_numberFormat = new NumberFormatInfo();
			_numberFormat.NumberGroupSeparator = ".";
		}
		return points == 0 ? "0" : points.ToString("##,#", _numberFormat);
	}

	public void RegisterLevelManager(LevelManager levelManager) {
		LevelManager = levelManager;

		// A new level scene starts a new score.
		points = 0;
		hasWon = false;
		FirstStageStartTime = -1;
		if (GameplayGUI != null) {
			GameplayGUI.UpdatePoints(0);
		}
	}

	public void registerGameplayGUI(GameplayGUI gui) {
		GameplayGUI = gui;
		gui.UpdatePoints(points);
		gui.UpdateNukes(Nukes);
	}

	public void RegisterPowerUpManager(PowerUpManager powerUpManager) {
		_powerUpManager = powerUpManager;
	}

	public PowerUpEffect getPowerUpIfActive(Type powerUpType) {
		if (_powerUpManager == null) {
			return null;
		}
		return _powerUpManager.getPowerUpIfActive(powerUpType);
	}

	public void addPoints(Vector3 position, int points, float delay) {
		this.points = this.points + points;

		if (GameplayGUI != null) {
			GameplayGUI.ShowPopupPoints(position, points, delay);
			GameplayGUI.UpdatePoints(this.points);
		}
	}

	/// <summary>
	/// Spends one nuke, if there is one, on every enemy on screen.
	/// </summary>
	public void FireNuke() {
		if (!Playing || Nukes <= 0) {
			return;
		}
		Nukes--;

		float damage = NukeBaseDamage * (1f + Upgrades.Get(UpgradeType.NukeDamage).Effect / 100f);

		foreach (TargetObject target in FindObjectsOfType<TargetObject>()) {
			if (target.Destroyed || !target.IsEnemy || target.IsImmune() || !IsOnScreen(target.transform.position)) {
				continue;
			}

			HitResult hit = target.TakeDamage(target.IsBoss ? damage * 0.1f : damage, target.transform.position);
			if (hit.Killed) {
				addPoints(hit.Position, hit.Points, 0.0f);
			}
		}
	}

	bool IsOnScreen(Vector3 position) {
		if (Camera.main == null) {
			return true;
		}
		Vector3 screen = Camera.main.WorldToScreenPoint(position);
		return screen.x >= 0 && screen.x <= Screen.width && screen.y >= 0 && screen.y <= Screen.height;
	}

	public void StartFirstStageOfLevel() {
		FirstStageStartTime = Time.time;
	}

	public void StartPlaying() {
		Profile profile = Profiles.Current;
		// A slot in play is written now (a new game's Active flag with it), and remembered as the
		// current one. The start profiles are saved empty when made, so New alone would miss them.
		if (profile.Active) {
			profile.Save();
			Profiles.Current = profile;
		}

		LoadCurrentLevel();
	}

	public void ReplayCurrentLevel() {
		LoadCurrentLevel();
	}

	public void SwitchProfile(Profile profile) {
		Profiles.Current = profile;
	}

	public void GoToMainMenu() {
		Time.timeScale = 1;
		Application.LoadLevel("StartMenu");
	}

	public void GoToMainMenu_LevelMenu() {
		ShowMainLevelMenu = true;
		GoToMainMenu();
	}

	void LoadCurrentLevel() {
		Levels.Current.PrepareForPlay();
		Profiles.Current.Upgrades.Prepare();
		hasWon = false;

		Time.timeScale = 1;
		Application.LoadLevel(Levels.Current.City.SceneName);
	}
}
