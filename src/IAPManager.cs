using UnityEngine;

/// <summary>
/// In-app purchases through the platform store, and the rate-this-app prompt. One instance lives in
/// the menu scene and is kept across scenes.
/// </summary>
public class IAPManager : MonoBehaviour {
	// Finished levels between two rate prompts.
	private const int LevelsBeforeRate = 3;

	private const string RateCountKey = "rateCount";
	private const string RatedKey = "rated";
	private const string PurchasedKey = "iapMade";

	private static IAPManager _singleton;

	private int _rateLevelCount;
	private bool _rated;

	public static IAPManager Singleton {
		get {
			if (_singleton == null) {
				_singleton = FindObjectOfType<IAPManager>();
				if (_singleton == null) {
					_singleton = new GameObject("IAPManager").AddComponent<IAPManager>();
					_singleton.Init();
				}
			}
			return _singleton;
		}
	}

	public bool HasMadePurchase { get; private set; }

	void Awake() {
		// A second copy (the menu scene loaded again) gives way to the kept one.
		if (_singleton != null && _singleton != this) {
			Destroy(gameObject);
			return;
		}
		_singleton = this;
		DontDestroyOnLoad(this);
		Init();
	}

	public void Init() {
		_rateLevelCount = PlayerPrefs.GetInt(RateCountKey, 0);
		_rated = PlayerPrefs.GetInt(RatedKey, 0) == 1;
		HasMadePurchase = PlayerPrefs.GetInt(PurchasedKey, 0) == 1;
	}

	/// <summary>
	/// The store's price text, or null when the store has none.
	/// </summary>
	public string GetPrice(string appID) {
		return StoreService.GetPrice(appID);
	}

	/// <summary>
	/// Only a purchase the store answers as paid counts (and turns the ads off). Unless silent, the
	/// player is told the outcome.
	/// </summary>
	public void Buy(string appID, bool silent) {
		StoreService.Buy(appID, paid => {
			if (!paid) {
				if (!silent) {
					Reign.MessageBoxManager.Show("Purchase failed", "The purchase was not completed. You have not been charged.");
				}
				return;
			}

			HasMadePurchase = true;
			PlayerPrefs.SetInt(PurchasedKey, 1);
			PlayerPrefs.Save();

			if (!silent) {
				Reign.MessageBoxManager.Show("Purchase complete", "Thank you for your purchase!");
			}
		});
	}

	public void IncreaseRateLevelCount() {
		_rateLevelCount++;
		PlayerPrefs.SetInt(RateCountKey, _rateLevelCount);
	}

	/// <summary>
	/// True when the rate prompt should show before this level: the server allows it, the player
	/// has not rated yet, and enough levels were finished since the last prompt.
	/// </summary>
	public bool ShowRateInterstitial(Level level) {
		return BaseServerSettings.GetBool(ServerSettings.RATEBOX) && !_rated && _rateLevelCount >= LevelsBeforeRate;
	}

	public void RateYes() {
		StoreService.OpenStorePage();
		_rated = true;
		PlayerPrefs.SetInt(RatedKey, 1);
		PlayerPrefs.Save();
	}

	public void RateLater() {
		_rateLevelCount = 0;
		PlayerPrefs.SetInt(RateCountKey, 0);
		PlayerPrefs.Save();
	}
}
