/*
 * Defines the upgrade catalogue. Each subclass fixes its type, maximum level and display text,
 * along with formulas for its effect and its cost per level. The base class holds the current
 * level, the prerequisite link and an optional UI control. Upgrades sets the parent and child
 * links, and setting Level refreshes this upgrade's control and its children's so their
 * availability can redraw. Cost always prices the next level. ExtraNuke instead reads its level
 * from GameManager and takes its cap from the current profile's NukeCapacity effect.
 */
using Smooth.Slinq;
using UnityEngine;
using Smooth.Collections;
using System.Collections.Generic;
using Smooth.Delegates;
using Smooth.Dbc;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Key stores the int value of these members, so inserting or reordering them changes which saved
/// level maps to which upgrade.
/// </summary>
public enum UpgradeType { MissileSpeed, NukeDamage, MissileDamage, MissileArea,  BuildingLife, NukeCapacity,
    SiloCapacity, SiloReload, BalloonStages,  FlakGuns, Balloons, Restock, Repair, ExtraNuke };

public abstract class Upgrade
{
    public abstract UpgradeType UpgradeType { get; }

    /// <summary>
    /// Defaults to the upgrade's own type. Upgrades links a parent only when ReqLevel is above 0
    /// and ReqType differs from the upgrade's own type, so the default -1 means no prerequisite.
    /// </summary>
    public virtual UpgradeType ReqType { get { return UpgradeType; } }
    public virtual int ReqLevel { get { return -1; } }

    /// <summary>
    /// One-time upgrades are skipped by Upgrades.Load and MakeSaveString and are set back to 0 by
    /// Upgrades.Prepare.
    /// </summary>
    public virtual bool OneTime { get { return false; } }

    public abstract int MaxLevel { get; }

    public abstract string Name { get; }
    public abstract string Description { get; }

    /// <summary>
    /// Only subclasses can read it; RefreshIcon does nothing while it is null.
    /// </summary>
    public UpgradeItem GUIControl { protected get; set; }

    private List<Upgrade> _childUpgrades;

    /// <summary>
    /// Assigned by Upgrades from ReqType; null means the upgrade has no prerequisite.
    /// </summary>
    public Upgrade ParentUpgrade { get; set; }

    public void AddChildUpgrade(Upgrade upgrade)
    {
        if (_childUpgrades == null) _childUpgrades = new List<Upgrade>();
        _childUpgrades.Add(upgrade);
    }

    private ObscuredInt _level;

    public virtual int Level
    {
        get { return _level; }
        set 
        { 
            // Children are refreshed as well, because their Available result depends on this
            // level.
            _level = value;
            RefreshIcon();

            if (_childUpgrades != null)
            {
                foreach (Upgrade u in _childUpgrades)
                {
                    u.RefreshIcon();
                }
            }
        }
    }

    /// <summary>
    /// Reports the effect at the current level; each subclass's EffectForLevel sets the units that
    /// EffectDescForLevel shows.
    /// </summary>
    public int Effect
    {
        get { return EffectForLevel(Level); }
    }

    public int Cost
    {
        // Prices the next level: at Level 2, Cost is CostForLevel(3).
        get { return CostForLevel(Level + 1); }
    }

    public abstract string EffectDescForLevel(int level);

    public abstract int EffectForLevel(int level);
    public abstract int CostForLevel(int level);

    public virtual bool Available
    {
        get
        {
            // A one-time upgrade at its cap cannot be bought again. An upgrade with no parent is
            // otherwise available; one with a parent needs the parent's Level to be at least
            // ReqLevel. For example, NukeDamage needs MissileSpeed at 3.
            if (OneTime && Level == MaxLevel) return false;
            if (ParentUpgrade == null) return true;
            return ParentUpgrade.Level >= ReqLevel;
        }
    }

    public string ReqText
    {
        get
        {
            if (ParentUpgrade == null) return string.Empty;
            // For NukeDamage this gives "Missile Speed 3 required".
            return ParentUpgrade.Name + " " + ReqLevel + " required";
        }
    }

    /// <summary>
    /// Empty by default; NukeCapacity overrides it to refresh the ExtraNuke icon, and ExtraNuke
    /// overrides it to add a nuke.
    /// </summary>
    public virtual void OnBuy()
    {
    }

    public void RefreshIcon()
    {
        if (GUIControl != null)
        {
            GUIControl.UpdateThis();
        }
    }

    public string Key
    {
        // MissileSpeed is the first enum member, so its key is "0" and NukeDamage's is "1".
        get { return string.Empty + (int)UpgradeType;  }
    }
}

public class UpgradeMissileSpeed : Upgrade
{
    public UpgradeMissileSpeed()
        : base()
    {
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.MissileSpeed; } }
    /// <summary>
    /// A MaxLevel above 5 makes Upgrades.SetAll assign the requested level directly instead of the
    /// single-level rule.
    /// </summary>
    public override int MaxLevel { get { return 15; } }
    public override string Name { get { return "Missile Speed"; } }
    public override string Description { get { return "Increases acceleration of your missiles."; } }

    public override string EffectDescForLevel(int level)
    {
        return "+" + EffectForLevel(level) + "%";
    }

    public override int EffectForLevel(int level)
    {
        return level * 5;
    }

    public override int CostForLevel(int level)
    {
        // Adds a second 75 for each level past 5: level 3 costs 225, and level 8 costs 600 + 225 =
        // 825.
        return level * 75 + Mathf.Max(level-5, 0) * 75;
    }
}

public class UpgradeNukeDamage : Upgrade
{
    public UpgradeNukeDamage()
        : base()
    {
        // Indexed by target level. Cost reads Level + 1, so from level 0 the first purchase costs
        // 1000 and the last, level 3, costs 10000.
        _costs = new List<ObscuredInt> { 0, 1000, 4000, 10000 };
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.NukeDamage; } }
    public override UpgradeType ReqType { get { return global::UpgradeType.MissileSpeed; } }
    public override int ReqLevel { get { return 3; } }

    public override int MaxLevel { get { return 3; } }
    public override string Name { get { return "Nuke Damage"; } }
    public override string Description { get { return "Increases damage done by your nukes."; } }

    public override string EffectDescForLevel(int level)
    {
        return "+" + EffectForLevel(level) + "%";
    }

    public override int EffectForLevel(int level)
    {
        // Level 3 gives +300%.
        return level * 100;
    }

    // ********************************************************

    private List<ObscuredInt> _costs;

    public override int CostForLevel(int level)
    {
        // The list lookup means level must lie within 0 to 3, matching MaxLevel.
        return _costs[level];
    }
}

public class UpgradeMissileDamage : Upgrade
{
    public UpgradeMissileDamage()
        : base()
    {
        _costs = new List<ObscuredInt> { 0, 2500, 8000, 20000, 50000 };
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.MissileDamage; } }
    public override UpgradeType ReqType { get { return global::UpgradeType.NukeDamage; } }
    public override int ReqLevel { get { return 1; } }

    public override int MaxLevel { get { return 4; } }
    public override string Name { get { return "Missile Damage"; } }
    public override string Description { get { return "Increases damage done by your missiles."; } }

    public override string EffectDescForLevel(int level)
    {
        return "+" + EffectForLevel(level) + "%";
    }

    public override int EffectForLevel(int level)
    {
        // Level 4 gives +200%.
        return level * 50;
    }

    // ********************************************************

    private List<ObscuredInt> _costs;

    public override int CostForLevel(int level)
    {
        return _costs[level];
    }
}

public class UpgradeMissileArea : Upgrade
{
    public UpgradeMissileArea()
        : base()
    {
        _costs = new List<ObscuredInt> { 0, 2500, 10000, 30000 };
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.MissileArea; } }
    public override UpgradeType ReqType { get { return global::UpgradeType.NukeDamage; } }
    public override int ReqLevel { get { return 1; } }

    public override int MaxLevel { get { return 3; } }
    public override string Name { get { return "Missile Area"; } }
    public override string Description { get { return "Increases the area hit by each of your missiles."; } }

    public override string EffectDescForLevel(int level)
    {
        return "+" + EffectForLevel(level) + "%";
    }

    public override int EffectForLevel(int level)
    {
        // Level 2 gives +30%.
        return level * 15;
    }

    // ********************************************************

    private List<ObscuredInt> _costs;

    public override int CostForLevel(int level)
    {
        return _costs[level];
    }
}

public class UpgradeSiloReload : Upgrade
{
    public UpgradeSiloReload()
        : base()
    {
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.SiloReload; } }
    public override int MaxLevel { get { return 15; } }
    public override string Name { get { return "Reload time"; } }
    public override string Description { get { return "Decreases the time your launchers take to reload missiles."; } }

    public override string EffectDescForLevel(int level)
    {
        // Shown with a minus sign because the effect lowers reload time: level 4 reads "-12%".
        return "-" + EffectForLevel(level) + "%";
    }

    public override int EffectForLevel(int level)
    {
        return level * 3;
    }

    public override int CostForLevel(int level)
    {
        // Surcharges start past levels 3, 6 and 10. Level 7 costs 1050 + 400 + 100 = 1550, and
        // level 12 costs 1800 + 900 + 600 + 400 = 3700.
        return level * 150 + Mathf.Max(level - 3, 0) * 100 + Mathf.Max(level - 6, 0) * 100 + Mathf.Max(level - 10, 0) * 200;
    }
}

public class UpgradeBuildingLife : Upgrade
{
    public UpgradeBuildingLife()
        : base()
    {
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.BuildingLife; } }
    public override int MaxLevel { get { return 15; } }
    public override string Name { get { return "Building Life"; } }
    public override string Description { get { return "Increases the life of all your buildings."; } }

    public override string EffectDescForLevel(int level)
    {
        return "+" + EffectForLevel(level) + "%";
    }

    public override int EffectForLevel(int level)
    {
        return level * 10;
    }

    public override int CostForLevel(int level)
    {
        // Level 10 costs 1000 + 600 + 150 = 1750.
        return level * 100 + Mathf.Max(level - 4, 0) * 100 + Mathf.Max(level - 9, 0) * 150;
    }
}

public class UpgradeNukeCapacity : Upgrade
{
    public UpgradeNukeCapacity()
        : base()
    {
        _costs = new List<ObscuredInt> { 0, 1000, 3000, 8000 };
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.NukeCapacity; } }
    public override UpgradeType ReqType { get { return global::UpgradeType.SiloCapacity; } }
    public override int ReqLevel { get { return 1; } }

    public override int MaxLevel { get { return 3; } }
    public override string Name { get { return "Nuke Capacity"; } }
    public override string Description { get { return "Increases the maximum number of nukes you can have at once."; } }

    public override string EffectDescForLevel(int level)
    {
        return "" + EffectForLevel(level);
    }

    public override int EffectForLevel(int level)
    {
        // Three plus one per level, so level 2 allows 5. UpgradeExtraNuke takes its MaxLevel from
        // this value.
        return 3 + level * 1;
    }

    // ********************************************************

    private List<ObscuredInt> _costs;

    public override int CostForLevel(int level)
    {
        return _costs[level];
    }

    public override void OnBuy()
    {
        // ExtraNuke's cap follows this upgrade's effect, so its icon must redraw after capacity
        // changes.
        Upgrades.Get(global::UpgradeType.ExtraNuke).RefreshIcon();
    }
}

public class UpgradeSiloCapacity : Upgrade
{
    public UpgradeSiloCapacity()
        : base()
    {
        _costs = new List<ObscuredInt> { 0, 750, 2500, 10000, 25000, 50000 };
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.SiloCapacity; } }
    public override UpgradeType ReqType { get { return global::UpgradeType.BuildingLife; } }
    public override int ReqLevel { get { return 2; } }

    public override int MaxLevel { get { return 5; } }
    public override string Name { get { return "Launcher Capacity"; } }
    public override string Description { get { return "Increases the number of missiles each launcher can contain."; } }

    public override string EffectDescForLevel(int level)
    {
        return "" + EffectForLevel(level);
    }

    public override int EffectForLevel(int level)
    {
        // Three plus one per level, so level 5 gives 8 missiles per launcher.
        return 3 + level * 1;
    }

    // ********************************************************

    private List<ObscuredInt> _costs;

    public override int CostForLevel(int level)
    {
        return _costs[level];
    }
}


public class UpgradeFlakGuns : Upgrade
{
    public UpgradeFlakGuns()
        : base()
    {
        _costs = new List<ObscuredInt> { 0, 750, 3000, 8000 };
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.FlakGuns; } }
    public override UpgradeType ReqType { get { return global::UpgradeType.MissileSpeed; } }
    public override int ReqLevel { get { return 3; } }

    public override int MaxLevel { get { return 3; } }
    public override string Name { get { return "Flak Guns"; } }
    public override string Description { get { return "Activate to blast random explosions across the sky for 15 seconds."; } }

    public override string EffectDescForLevel(int level)
    {
        return "" + EffectForLevel(level) + " sec";
    }

    public override int EffectForLevel(int level)
    {
        // Level 0 gives 0, and each level takes 30 off 180: level 1 shows 150 sec and level 3
        // shows 90 sec.
        return level == 0 ? 0 : 180 - level * 30;
    }

    // ********************************************************

    private List<ObscuredInt> _costs;

    public override int CostForLevel(int level)
    {
        return _costs[level];
    }
}

public class UpgradeRestock : Upgrade
{
    public UpgradeRestock()
        : base()
    {
        _costs = new List<ObscuredInt> { 0, 2000, 5000, 12000 };
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.Restock; } }
    public override UpgradeType ReqType { get { return global::UpgradeType.SiloCapacity; } }
    public override int ReqLevel { get { return 1; } }

    public override int MaxLevel { get { return 3; } }
    public override string Name { get { return "Restock"; } }
    public override string Description { get { return "Activate to fill all your launchers to maximum missile capacity."; } }

    public override string EffectDescForLevel(int level)
    {
        return "" + EffectForLevel(level) + " sec";
    }

    public override int EffectForLevel(int level)
    {
        // Level 1 shows 60 sec and level 3 shows 30 sec.
        return level == 0 ? 0 : 75 - level * 15;
    }

    // ********************************************************

    private List<ObscuredInt> _costs;

    public override int CostForLevel(int level)
    {
        return _costs[level];
    }
}

public class UpgradeRepair : Upgrade
{
    public UpgradeRepair()
        : base()
    {
        _costs = new List<ObscuredInt> { 0, 1000, 4000, 10000 };
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.Repair; } }
    public override UpgradeType ReqType { get { return global::UpgradeType.SiloReload; } }
    public override int ReqLevel { get { return 3; } }

    public override int MaxLevel { get { return 3; } }
    public override string Name { get { return "Emergency Repairs"; } }
    public override string Description { get { return "Activate to repair 1/3 life on all buildings."; } }

    public override string EffectDescForLevel(int level)
    {
        return "" + EffectForLevel(level) + " sec";
    }

    public override int EffectForLevel(int level)
    {
        // Level 1 shows 240 sec and level 3 shows 150 sec.
        return level == 0 ? 0 : 285 - level * 45;
    }

    // ********************************************************

    private List<ObscuredInt> _costs;

    public override int CostForLevel(int level)
    {
        return _costs[level];
    }
}

public class UpgradeBalloons : Upgrade
{
    public UpgradeBalloons()
        : base()
    {
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.Balloons; } }

    /// <summary>
    /// As a one-time upgrade it is never saved, is set back to 0 by Upgrades.Prepare, and becomes
    /// unavailable once Level reaches MaxLevel 1.
    /// </summary>
    public override bool OneTime { get { return true; } }
    public override int MaxLevel { get { return 1; } }
    public override string Name { get { return "Barrage Balloons"; } }
    public override string Description { get { return "Expendable. Releases balloons at start of level, blocking incoming rockets."; } }

    public override string EffectDescForLevel(int level)
    {
        return string.Empty + EffectForLevel(level);
    }

    public override int EffectForLevel(int level)
    {
        // Any bought level gives 12; level 0 gives 0.
        return level > 0 ? 12 : 0;
    }

    public override int CostForLevel(int level)
    {
        // A flat price regardless of level.
        return 50;
    }
}


public class UpgradeBalloonStages : Upgrade
{
    public UpgradeBalloonStages()
        : base()
    {
        _costs = new List<ObscuredInt> { 0, 600, 2500, 6000 };
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.BalloonStages; } }
    public override UpgradeType ReqType { get { return global::UpgradeType.SiloReload; } }
    public override int ReqLevel { get { return 3; } }

    public override int MaxLevel { get { return 3; } }
    public override string Name { get { return "Balloon stages"; } }
    public override string Description { get { return "Barrage balloons will refresh at the start of later stages."; } }

    public override string EffectDescForLevel(int level)
    {
        return string.Empty + EffectForLevel(level);
    }

    public override int EffectForLevel(int level)
    {
        // Level 0 yields 1 and each level adds one, so level 3 yields 4.
        return level + 1;
    }

    private List<ObscuredInt> _costs;

    public override int CostForLevel(int level)
    {
        return _costs[level];
    }
}

public class UpgradeExtraNuke : Upgrade
{
    public UpgradeExtraNuke()
        : base()
    {
    }

    public override UpgradeType UpgradeType { get { return global::UpgradeType.ExtraNuke; } }
    public override bool OneTime { get { return true; } }

    /// <summary>
    /// The cap follows the current profile's nuke capacity; at NukeCapacity level 2 the cap is 5.
    /// </summary>
    public override int MaxLevel { get { return Upgrades.Get(global::UpgradeType.NukeCapacity).Effect; } }
    public override string Name { get { return "Extra Nuke"; } }
    public override string Description { get { return "Expendable. Add an extra nuke to arsenal."; } }

    /// <summary>
    /// Reads the nukes held in GameManager, clamped to 0. The setter ignores writes, so
    /// Upgrades.Reset, Prepare and SetAll leave this level unchanged.
    /// </summary>
    public override int Level
    {
        get
        {
            return Mathf.Max(0, GameManager.instance.Nukes);
        }
        set
        {
        }
    }

    public override string EffectDescForLevel(int level)
    {
        return "+1";
    }

    public override int EffectForLevel(int level)
    {
        return level;
    }

    public override int CostForLevel(int level)
    {
        // The price comes from the held count rather than the argument: with 2 nukes held, the
        // next one costs 120.
        return Level * 40 + 40;
    }

    public override void OnBuy()
    {
        // Increments the GameManager count that Level reads, then redraws the icon so its level
        // and price update.
        GameManager.instance.Nukes++;
        RefreshIcon();
    }
}
