using System;
using UnityEngine;

/// <summary>
/// The shop before a level: one UpgradeItem row per upgrade of the current profile.
/// </summary>
public class UpgradeScreen : MonoBehaviour {
	public GameObject UpgradeItem;
	public dfScrollPanel UpgradeList;

	private bool _leaving;
	private int _zIndex;

	public void Start() {
		foreach (UpgradeType type in Enum.GetValues(typeof(UpgradeType))) {
			Upgrade upgrade = Profiles.Current.Upgrades.GetUpgrade(type);
			if (upgrade == null) {
				continue;
			}

			dfControl row = ((GameObject)Instantiate(UpgradeItem)).GetComponent<dfControl>();
			row.Width = UpgradeList.Width;
			row.ZOrder = _zIndex++;
			UpgradeList.AddControl(row);

			row.GetComponent<UpgradeItem>().Init(upgrade);
		}
	}

	/// <summary>
	/// Leaves the shop into play.
	/// </summary>
	public void ClickPlay() {
		if (_leaving) {
			return;
		}
		_leaving = true;

		// ShowShop dimmed the back; it fades off as play starts.
		GameManager.instance.GameplayGUI.DoDimOff(null);
		GameManager.instance.GameplayGUI.ShowGame();
		GameManager.instance.LevelManager.StartPlaying();
	}

	/// <summary>
	/// The back key in the shop. The shop has no dialog of its own to close (its message popups are
	/// closed by the caller), so it agrees to close unless it is already leaving into play.
	/// </summary>
	public bool GoBack() {
		return !_leaving;
	}
}
