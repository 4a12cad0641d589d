using UnityEngine;

/// <summary>
/// One shop row: shows an upgrade and buys its next level.
/// </summary>
public class UpgradeItem : MonoBehaviour {
	public dfLabel Title;
	public dfLabel Description;
	public dfLabel Level;
	public dfLabel Effect;
	public dfLabel Cost;
	public dfLabel Requirement;

	private Upgrade _upgrade;

	public void Init(Upgrade upgrade) {
		_upgrade = upgrade;
		_upgrade.GUIControl = this;
		// The row is named after its upgrade, so its buy button is "<name>/Buy".
		gameObject.name = upgrade.Name;
		UpdateThis();
	}

	bool AtMax {
		get { return _upgrade.Level >= _upgrade.MaxLevel; }
	}

	public void UpdateThis() {
		if (_upgrade == null) {
			return;
		}

		Title.Text = _upgrade.Name;
		Description.Text = _upgrade.Description;
		Level.Text = _upgrade.Level + "/" + _upgrade.MaxLevel;

		// Cost is the price of the next level, so it is only read below the max.
		if (AtMax) {
			Effect.Text = _upgrade.EffectDescForLevel(_upgrade.Level);
			Cost.Text = "MAX";
		} else {
			Effect.Text = _upgrade.EffectDescForLevel(_upgrade.Level) + " > " + _upgrade.EffectDescForLevel(_upgrade.Level + 1);
			Cost.Text = "$ " + GameManager.FormatPoints(_upgrade.Cost);
		}

		Requirement.Text = _upgrade.Available ? string.Empty : _upgrade.ReqText;
	}

	/// <summary>
	/// Buys the next level when the upgrade is available, not at its max and affordable.
	/// </summary>
	public void Buy() {
		if (_upgrade == null || !_upgrade.Available || AtMax) {
			return;
		}

		int cost = _upgrade.Cost;
		if (Profiles.Current.Money < cost) {
			PopupBox.ShowPopup("Not enough money", "You need $ " + GameManager.FormatPoints(cost) + " for " + _upgrade.Name + ".", null, null);
			return;
		}

		Profiles.Current.Money -= cost;
		_upgrade.Level++;
		_upgrade.OnBuy();

		StatsManager.instance.MoneySpent += cost;
		if (_upgrade.OneTime) {
			StatsManager.instance.MoneySpentExpendables += cost;
		}

		Profiles.Current.Save();

		GameplayGUI gui = GameManager.instance.GameplayGUI;
		if (gui != null) {
			gui.DisplayMoney = Profiles.Current.Money;
		}

		UpdateThis();
	}
}
