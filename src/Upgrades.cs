/*
 * Owns one instance of every upgrade type for a single profile and stores their levels under "PU"
 * plus the profile id. The constructor registers all fourteen upgrades, then links each one that
 * has a prerequisite to its parent, so that level changes refresh dependent icons. Load and
 * MakeSaveString cover only the upgrades that are not one-time, keyed by their int type, and
 * Prepare clears the one-time ones. The static Get reaches the current profile's set through
 * Profiles.Current.
 */
using System.Collections.Generic;
using UnityEngine;

public class Upgrades {
  #region Fields

  private Dictionary<UpgradeType, Upgrade> _upgrades;
  private int _profileID;

  #endregion

  #region Properties

  public string Key { get { return "PU" + _profileID; } }

  #endregion

  #region Constructor

  public Upgrades (int profileID) {
    _profileID = profileID;

    _upgrades = new Dictionary<UpgradeType, Upgrade>();
    _upgrades.Add(UpgradeType.MissileSpeed, new UpgradeMissileSpeed());
    _upgrades.Add(UpgradeType.NukeDamage, new UpgradeNukeDamage());
    _upgrades.Add(UpgradeType.FlakGuns, new UpgradeFlakGuns());
    _upgrades.Add(UpgradeType.MissileDamage, new UpgradeMissileDamage());
    _upgrades.Add(UpgradeType.MissileArea, new UpgradeMissileArea());
    _upgrades.Add(UpgradeType.SiloReload, new UpgradeSiloReload());
    _upgrades.Add(UpgradeType.Repair, new UpgradeRepair());
    _upgrades.Add(UpgradeType.BalloonStages, new UpgradeBalloonStages());
    _upgrades.Add(UpgradeType.BuildingLife, new UpgradeBuildingLife());
    _upgrades.Add(UpgradeType.SiloCapacity, new UpgradeSiloCapacity());
    _upgrades.Add(UpgradeType.NukeCapacity, new UpgradeNukeCapacity());
    _upgrades.Add(UpgradeType.Restock, new UpgradeRestock());
    _upgrades.Add(UpgradeType.ExtraNuke, new UpgradeExtraNuke());
    _upgrades.Add(UpgradeType.Balloons, new UpgradeBalloons());

    foreach (var upgrade in _upgrades.Values) {
      // Every upgrade is added before linking, so each ReqType lookup finds its target in the
      // dictionary.
      if (upgrade.ReqLevel > 0 && upgrade.ReqType != upgrade.UpgradeType) {
        upgrade.ParentUpgrade = _upgrades[upgrade.ReqType];
        upgrade.ParentUpgrade.AddChildUpgrade(upgrade);
      }
    }
  }

  #endregion

  #region Methods

  public static Upgrade Get(UpgradeType type) {
    // Depends on Profiles.Current being set, so it is only usable after a profile has been chosen.
    return Profiles.Current.Upgrades.GetUpgrade(type);
  }

  public Upgrade GetUpgrade(UpgradeType type) {
    Upgrade upgrade;

    // Returns null for a type that is not registered.
    _upgrades.TryGetValue(type, out upgrade);

    return upgrade;
  }

  public void Prepare () {
    foreach (var u in _upgrades.Values) {
      if (u.OneTime) {
        u.Level = 0;
      }
    }
  }

  public void Reset () {
    foreach (var u in _upgrades.Values) {
      u.Level = 0;
    }
  }

  public void Load () {
    // Reset runs first, so any level that is not applied from the stored data ends at 0.
    Reset();

    string data = Util.LoadString(Key);

    var so = new SaveObject(data);

    foreach (var u in _upgrades.Values) {
      if (!u.OneTime) {
        int level = so.GetInt(u.Key);

        // Only values above -1 are applied; others keep the 0 from Reset.
        if (level > -1) {
          u.Level = level;
        }
      }
    }
  }

  public void Save () {
    Util.SaveString(Key, MakeSaveString());
  }

  public string MakeSaveString () {
    var so = new SaveObject();

    foreach (var u in _upgrades.Values) {
      if (!u.OneTime) {
        so.SetInt(u.Key, u.Level);
      }
    }

    return so.ToString();
  }

  public void SetAll (int level) {
    foreach (var u in _upgrades.Values) {
      // Upgrades with MaxLevel above 5 get the requested level, capped at their max: SetAll(8)
      // puts MissileSpeed at 8, and SetAll(20) gives 15. Other upgrades that are not one-time get
      // level 1 only when their current next-level cost is below level * 200. From level 0,
      // SetAll(8) sets NukeDamage (1000 < 1600) but not MissileDamage (2500).
      if (u.MaxLevel > 5) {
        u.Level = Mathf.Min(level, u.MaxLevel);
      } else if (!u.OneTime && u.Cost < level * 200) {
        u.Level = 1;
      }
    }
  }

  #endregion
}
