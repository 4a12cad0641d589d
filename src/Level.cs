/*
 * Holds one level's identity, progress and payout rules. Constructors set the fixed fields and
 * Init attaches the city and derives the money modifier. Load restores stars and high score from
 * save data, and PrepareForPlay gives each run fresh stats. Complete records a result and fills
 * the per-star payout table that GetCompleteMoney and GetCompleteMoneyTotal read, so both return 0
 * until Complete has run.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using CodeStage.AntiCheat.ObscuredTypes;

public class Level {
	/// <summary>
	/// The modifier set by Init, copied back by PrepareForPlay and Reset because MoneyModifier has
	/// a public setter.
	/// </summary>
	private ObscuredFloat MoneyModifierOriginal;
	
	public bool ListEmpty;
	public bool ListCity;

	/// <summary>
	/// Payout per star from the last Complete call; slot 0 stays 0 and slots 1 to 3 hold one payout
	/// per star.
	/// </summary>
	private ObscuredInt[] _completeMoney;

	public Level(int order, string name) {
		Order = order;
		Name = name;
		StarMoney = 0;
		MoneyModifier = 1;
		MoneyModifierOriginal = 1;
		ReloadMod = 1;
		LifeMod = 1;
		HighScoreType = HighScoreType.Campaign;
		LastInCity = false;
		LastInCampaign = false;
	}

	public Level(int order, string name, float reloadMod, float lifeMod) {
		Order = order;
		Name = name;
		StarMoney = 0;
		MoneyModifier = 1;
		MoneyModifierOriginal = 1;
		ReloadMod = reloadMod;
		LifeMod = lifeMod;
		HighScoreType = HighScoreType.Campaign;
		LastInCity = false;
		LastInCampaign = false;
	}

	public Level(int order, string name, int starMoney) {
		Order = order;
		Name = name;
		StarMoney = starMoney;
		MoneyModifier = 1;
		MoneyModifierOriginal = 1;
		ReloadMod = 1;
		LifeMod = 1;
		HighScoreType = HighScoreType.Campaign;
	}

	public Level() {
		ListEmpty = true;
	}

	//level empty that tells whole city
	public Level(City city) {
		ListCity = true;
		City = city;
	}

	public LevelStats Stats { get; private set; }

	public Difficulty Difficulty { get; set; }

	public string Name { get; private set; }

	public City City { get; set; }

	public int Order { get; private set; }

	public bool ShowUpgradeBefore { get; set; }

	public HighScoreType HighScoreType { get; set; }

	public ObscuredInt StarMoney { get; private set; }

	public bool LastInCity { get; set; }

	public bool LastInCampaign { get; set; }

	public ObscuredFloat ReloadMod { get; private set; }

	public ObscuredFloat LifeMod { get; private set; }

	public int Index { get; set; }

	private ObscuredBool _active;
	/// <summary>
	/// Turning a level on also turns its city on, so City must be set first; turning it off leaves
	/// the city as it is.
	/// </summary>
	public bool Active {
		get { return _active; }
		set {
			_active = value;
			if (_active) {
				City.Active = true;
			}
		}
	}

	public ObscuredBool Completed { get; set; }

	public ObscuredInt Stars { get; set; }

	public ObscuredInt HighScore { get; set; }

	public ObscuredFloat MoneyModifier { get; set; }

	/// <summary>
	/// Difficulty and index joined, e.g. Hard with Index 7 gives "Hard_7".
	/// </summary>
	public string key {
		get { return Difficulty + "_" + Index; }
	}

	public string PrintAnalytics {
		get {
			if (HighScoreType == HighScoreType.Challenge) {
				return "Level Challenge";
			}
			// Counts from 1 for display: City.Order 2, Order 3 and Index 13 on Easy give "Level
			// 3-4 (14) Easy".
			return "Level " + (City.Order + 1) + "-" + (Order + 1) + " (" + (Index + 1) + ") " + Difficulty;
		}
	}

	//-----------------

	public void Init(City city) {
		City = city;
		// Later cities pay more, e.g. City.Order 3 gives 1 + 0.6 = 1.6.
		MoneyModifier = 1 + City.Order * 0.2f;
		MoneyModifierOriginal = MoneyModifier;
	}


	public void PrepareForPlay() {
		MoneyModifier = MoneyModifierOriginal;
		Stats = new LevelStats();
	}

	public void Reset() {
		MoneyModifier = MoneyModifierOriginal;
		Stars = -1;
		Active = false;
		Completed = false;
	}

	public void Load(string levelSaveString, SaveObject levelScores) {
		// Reads one digit per level at position Index. A level past the end of the string reads as
		// -1, which means never completed. A '0' counts as completed with no stars.
		Stars = Index < levelSaveString.Length ? Convert.ToInt32(levelSaveString.Substring(Index, 1)) : -1;

		HighScore = levelScores.GetInt("" + Index, 0);

		Completed = Stars >= 0;
	}

	public int Complete(int stars, int points) {
		Completed = true;

		int oldStars = Stars;
		int newStarMoney = 0;

		// Stars only ever rise. The gain counts from 0 when the level was unplayed, so old -1 and
		// new 2 returns 2, and old 1 and new 3 returns 2.
		if (stars > oldStars) {
			newStarMoney = stars - Mathf.Max(oldStars,0);
			Stars = stars;
		}

		ComputeCompleteMoney(oldStars, stars);

		if (points > HighScore) {
			HighScore = points;
		}

		return newStarMoney;
	}


	public bool HasMoneyBlimp() {
		if (City.Order == 0) {
			return false;
		}

		if (Order == 4) {
			return false;
		}

		// Percent chance: City.Order 3 on Hard gives 20 + 6 + 10 = 36, so a roll of 1 to 36 wins;
		// every call makes a new roll.
		int minForBlimp = 20 + City.Order * 2;

		if (Difficulty == Difficulty.Medium) {
			minForBlimp += 5;
		}
		if (Difficulty == Difficulty.Hard) {
			minForBlimp += 10;
		}

		int chance = Random.Range(1, 101);
		return chance <= minForBlimp;
	}


	private int MoneyPerStar {
		get {
			if (StarMoney > 0) {
				return StarMoney;
			}

			var val = 100 + City.Order * 10;
			if (Difficulty == Difficulty.Medium) {
				// A StarMoney above 0 skips this formula. Medium multiplies by 1.5 and truncates,
				// e.g. City.Order 5 gives 150 * 1.5 = 225.
				val = (int)(val * 1.5f);
			} else if (Difficulty == Difficulty.Hard) {
				val = val * 2;
			}
			return val;
		}
	}

	void ComputeCompleteMoney(int oldStars, int newStars) {
		_completeMoney = new ObscuredInt[4];

		// Stars above the previous best pay MoneyPerStar and stars already held pay 10, so old 1
		// and new 3 at 225 fill [0, 10, 225, 225], a total of 460.
		for (int i = 1; i <= newStars; i++) {
			if (i > oldStars) {
				_completeMoney[i] = MoneyPerStar;
			} else {
				_completeMoney[i] = 10;//replay money
			}
		}
	}

	public int GetCompleteMoneyTotal() {
		if (_completeMoney == null) {
			return 0;
		}
		int total = 0;
		foreach (ObscuredInt money in _completeMoney) {
			total += money;
		}
		return total;
	}

	public int GetCompleteMoney(int star) {
		if (_completeMoney == null || _completeMoney.Length < star) {
			return 0;
		}
		return _completeMoney[star];
	}
}
