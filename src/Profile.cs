/*
 * Holds one player profile's progress, settings and server credentials, and stores them through
 * Util.SaveString under a key built from the profile Id. Save packs each field into a SaveObject
 * with short string keys and writes it. It then saves the profile's Upgrades under their own key
 * and flushes PlayerPrefs. Load reads the same keys back and then loads the upgrades. A profile
 * starts out New and stops being New after a save, or after loading a non-empty stored string;
 * StopCurrentGameAndSave does nothing while it is still New.
 */
using Smooth.Memento;
using UnityEngine;
using Smooth.Dbc;
using Smooth.IO;
using CodeStage.AntiCheat.ObscuredTypes;

public class Profile
{
    public ObscuredInt Id { get; private set; }
    public string      Name { get; private set; }

    public ObscuredString ServerID { get; private set; }
    public ObscuredString ServerKey { get; private set; }

    public bool Active { get; set; }

    public ObscuredInt     StarsTotal { get; set; }

    public ObscuredInt     HighScore { get; set; }
    public ObscuredInt     CHighScore { get; set; }
    public ObscuredInt     Nukes { get; set; }

    public Difficulty      CurrentDifficulty { get; set; }

    public ObscuredInt     Money { get; set; }

    /// <summary>
    /// True until the profile has been written by Save or read by Load from stored data. The
    /// Profiles.Current setter checks it to decide whether to record this profile's id as the
    /// current one.
    /// </summary>
    public bool            New { get; private set; }

    public bool            TutorialNuke { get; set; }
    public bool            TutorialMoneyBlimp { get; set; }

    public Upgrades        Upgrades { get; private set; }

    /// <summary>
    /// The defaults give an empty, inactive profile on Easy difficulty. Upgrades receives the same
    /// profileID, so its key "PU" + id pairs with this profile's "P" + id.
    /// </summary>
    public Profile(Profiles parent, int profileID)
    {
        New = true;
        Active = false;
        CurrentDifficulty = Difficulty.Easy;
        ServerID = string.Empty;
        ServerKey = string.Empty;
        TutorialNuke = false;
        TutorialMoneyBlimp = false;
        Money = 0;

        Upgrades = new Upgrades(profileID);

        Id = profileID;
    }

    public void RegisterServerInfo(string name, string serverID, string serverKey)
    {
        Name = name;
        ServerID = serverID;
        ServerKey = serverKey;
    }

    public void ResetServerInfo()
    {
        ServerID = string.Empty;
        ServerKey = string.Empty;
    }

    public void StopCurrentGameAndSave()
    {
        // A profile that was never saved or loaded is skipped, so an untouched slot is not written
        // just by leaving a game.
        if (New) return;

        // Save states
        Save();

        // Save everything!
        PlayerPrefs.Save();
    }

    public string Key
    {
        // For Id 2 this gives "P2". Save and Load both build the key here, so changing the format
        // would stop existing stored profiles from being found.
        get { return "P" + Id; } // Make public for save game view (not very pretty I know)
    }

    public string DisplayName
    {
        get 
        { 
            // Falls back to a 1-based label: Id 0 with no name shows "Profile 1".
            return (Name == null || Name == string.Empty) ? "Profile " + (Id+1) : Name; 
        }
    }

    public void Save()
    {
        // Negative Ids are not written. Profiles.UseDebugProfile creates a profile with Id -1, so
        // its money and tutorial flags stay in memory only.
        if (Id <= -1) return;

        SaveObject save = new SaveObject();
                
        save.SetString("n", Name);
        save.SetString("si", ServerID);
        save.SetString("sk", ServerKey);
        save.SetBool("a", Active);
        save.SetInt("st", StarsTotal);
        
        save.SetInt("hs", HighScore);
        save.SetInt("chs", CHighScore);
        
        save.SetInt("nu", Nukes);
        save.SetInt("d", (int)CurrentDifficulty);
        save.SetInt("m", Money);

        save.SetBool("tn", TutorialNuke);
        save.SetBool("tm", TutorialMoneyBlimp);
        
        // Cleared before writing, so later calls to StopCurrentGameAndSave and the
        // Profiles.Current setter treat this profile as stored.
        New = false;

        string s = save.ToString();

        Util.SaveString(Key, s);
        Upgrades.Save();

        // Flushes PlayerPrefs after both the profile string and the upgrade string have been
        // handed to Util.SaveString.
        PlayerPrefs.Save();
    }

    public void Load()
    {
        string s = Util.LoadString(Key);
        // An empty stored string leaves every constructor default in place, including New = true,
        // and the upgrades are not loaded.
        if (s != string.Empty)
        {
            SaveObject save = new SaveObject(s);

            Name = save.GetString("n");
            ServerID = save.GetString("si");
            ServerKey = save.GetString("sk");
            Active = save.GetBool("a");

            StarsTotal = save.GetInt("st");
            
            HighScore = save.GetInt("hs");
            CHighScore = save.GetInt("chs");
            
            Nukes = save.GetInt("nu");
            // Save stores the enum's int value, so reordering the Difficulty members would change
            // what existing saves map to.
            CurrentDifficulty = (Difficulty)save.GetInt("d");
            Money = save.GetInt("m");

            TutorialNuke = save.GetBool("tn");
            TutorialMoneyBlimp = save.GetBool("tm");

            New = false;

            Upgrades.Load();
        }
    }

    public int GetHighScore(HighScoreType hs)
    {
        // Any type other than Challenge reads the normal high score; SetHighscore follows the same
        // rule when writing.
        if (hs == HighScoreType.Challenge)
        {
            return CHighScore;
        }
        else
        {
            return HighScore;
        }

    }

    public void SetHighscore(HighScoreType hs, int score)
    {
        if (hs == HighScoreType.Challenge)
        {
            CHighScore = score;
        }
        else
        {
            HighScore = score;
        }
    }
}
