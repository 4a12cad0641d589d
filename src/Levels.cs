/*
 * Holds the campaign's levels and cities for each Difficulty. AddCities builds an ordered linked
 * list of levels for one difficulty, numbering the levels and marking where each city and the
 * campaign end. Assigning CurrentProfile reloads progress: a new profile is reset, while any other
 * profile loads its saved stars and scores and activates each level that follows a completed one.
 * completeCurrentLevel records a win, updates the profile totals, saves and unlocks the next
 * level. Progress is loaded only for difficulties added before the profile is assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using Smooth.Slinq;
using Smooth.Collections;

public class Levels
{
    public Levels()
    {
        _levels = new Dictionary<Difficulty, LinkedList<Level>>();
        _cities = new Dictionary<Difficulty, List<City>>();
    }

    Profile _currentProfile;
    public Profile CurrentProfile {
        get {return _currentProfile;}
        set {
            // Assigning the same profile again does not reload, so progress held in memory is
            // kept.
            if (value != _currentProfile) {
                _currentProfile = value;
                LoadAllLevelFromProfile ();
            }
        }
    }

    static Level _current;
    public static Level Current { get { return _current; } set { _current = value; } }

    public static Level ChallengeLevel { get; set; }

    public Difficulty CurrentDifficulty { 
        get {
            return _currentProfile.CurrentDifficulty;
        } 
    }

    /// <summary>
    /// Only the first level of the current difficulty is checked, and AddCities must already have
    /// run for that difficulty.
    /// </summary>
    public bool AnyCompleted { get { return _levels[CurrentDifficulty].First.Value.Completed; } }

    public void SetFirstToCurrent() {
        _current = _levels[CurrentDifficulty].First.Value;
    }

    public void AddCities(Difficulty diff, params City[] cities) {
        _levels[diff] = new LinkedList<Level>();
        _cities [diff] = new List<City> ();
        // The index runs across all cities of the difficulty. For cities with 3 and 2 levels, the
        // indices are 0–4; levels 2 and 4 are LastInCity, and level 4 is LastInCampaign.
        int index = 0;
        Level lastLevel = null;
        foreach (var city in cities) {
            // sets the city to difficulty level
            city.Difficulty = diff;
            _cities[diff].Add (city);
            foreach (var level in city.Levels) {
                lastLevel = level;
                level.Index = index++;
                level.Difficulty = diff;
                _levels[diff].AddLast (level);
            }
            lastLevel.LastInCity = true;
        }
        lastLevel.LastInCampaign = true;

        // Only the first level starts active; the others unlock as earlier levels are completed.
        _levels [diff].First.Value.Active = true;
    }

    void LoadAllLevelFromProfile ()
    {
        if (CurrentProfile.New) {
            ResetLevels ();
        } else {
            foreach (var l in _levels) {
                LoadLevelsFromProfile (l.Key, _currentProfile.Id);
            }
        }
    }

    void ResetLevels ()
    {
        foreach (var diff in _cities.Keys) {
            foreach (var c in _cities[diff]) {
                c.Active = false;
            }
            foreach (var level in _levels[diff]) {
                level.Reset ();
            }
            _levels [diff].First.Value.Active = true;
        }
    }

    void LoadLevelsFromProfile (Difficulty diff, int profileID)
    {
        // The keys join the profile id, a letter and the difficulty name; profile 3 gives "3_L"
        // followed by the difficulty name.
        var key = profileID +"_L" + diff;
        var keyScores = profileID + "_S" + diff;

        var levelSaveString = Util.LoadString (key);
        var savedScore = new SaveObject (Util.LoadString (keyScores));
        Level lastLevel = null;


        foreach (var city in _cities[diff]) {
            city.Active = false;
        }

        foreach (var l in _levels[diff]) {
            l.Load (levelSaveString, savedScore);
            // A level is active if it is first or its predecessor is completed. With levels 0 and
            // 1 completed, levels 0–2 are active and level 3 is not.
            l.Active = lastLevel == null || lastLevel.Completed;
            lastLevel = l;
        }
    }

    public void SaveLevelsForProfile ()
    {
        var key = _currentProfile.Id +"_L" + CurrentDifficulty;
        var keyScores = _currentProfile.Id + "_S" + CurrentDifficulty;

        string levelSaveString = string.Empty;
        SaveObject hiScores = new SaveObject ();
        // Only the unbroken run of completed levels from the start is saved: each level appends
        // its Stars to the string, and its high score is stored under its Index. Saving stops at
        // the first incomplete level.
        foreach (var l in _levels[CurrentDifficulty]) {
            if (!l.Completed) {
                break;
            } else {
                levelSaveString += l.Stars;
                hiScores.SetInt (string.Empty + l.Index, l.HighScore);
            }
        }

        // Only the current difficulty is written.
        Util.SaveString (key, levelSaveString);
        Util.SaveString (keyScores, hiScores.ToString ());

        CurrentProfile.Save ();
        PlayerPrefs.Save ();
    }

    /// <summary>
    /// Returns every city of the difficulty, sorted by Order.
    /// </summary>
    public List<City> GetCities (bool reverse, Difficulty diff)
    {
        return reverse ? 
            _cities [diff].Slinq ().OrderByDescending (c => c.Order).ToList ():
                _cities [diff].Slinq ().OrderBy (c => c.Order).ToList () ;
    }

    public void completeCurrentLevel(int stars, int accuracy, int buildings, int points)
    {
        if(Current!=null)
        {
            // The level is completed first, so that the totals below include its new score and
            // stars.
            Current.Complete(stars, points);
            var moneyEarned = Current.GetCompleteMoneyTotal();
            Profiles.Current.HighScore = GameManager.instance.Levels.TotalScore;
            Profiles.Current.StarsTotal = GameManager.instance.Levels.TotalStars;

            // In debug mode the level is still completed and the totals updated, but no money is
            // added, nothing is saved and the next level is not unlocked here.
            if (!GameManager.DebugMode) 
            {
                Profiles.Current.Money += moneyEarned;
                IAPManager.Singleton.IncreaseRateLevelCount ();

                GameManager.instance.HighscoresManager.SubmitLog(Current, GameEndStatus.Win, stars, accuracy, buildings, GameManager.instance.points);

                SaveLevelsForProfile ();

                // Next is null on the last level of the difficulty, so nothing more unlocks.
                var next = _levels[CurrentDifficulty].Find (Current).Next;
                if (next != null) {
                    next.Value.Active = true;
                }
            }
        }
    }

    public Level getNextlevel()
    {
        return getNextlevel(Current);
    }

    public Level getNextlevel(Level level)
    {
        // The level's own difficulty is used, not the profile's. The method returns null when the
        // level is last or is not in the list.
        var node = _levels[level.Difficulty].Find(level);
        if(node != null)
        {
            var next = node.Next;
            if(next != null)
            {
                return next.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// These totals count only completed levels, across every difficulty added.
    /// </summary>
    public int TotalScore { 
        get {
            int total = 0;
            foreach (var diff in _cities.Keys) {
                foreach (var l in _levels[diff]) {
                    if(l.Completed) total += l.HighScore;
                }
            }
            return total;
        } 
    }

    public int TotalStars { 
        get {
            int total = 0;
            foreach (var diff in _cities.Keys) {
                foreach (var l in _levels[diff]) {
                    if (l.Completed) total += l.Stars;
                }
            }
            return total;
        } 
    }

    public int TotalCompleted
    { 
        get {
            int total = 0;
            foreach (var diff in _cities.Keys) {
                foreach (var l in _levels[diff]) {
                    if (l.Completed) total++;
                }
            }
            return total;
        } 
    }


    public void UnlockAll ()
    {
        foreach (var diff in _cities.Keys) {
            foreach (var l in _levels[diff]) {
                // Each level is completed with zero stars and points and then activated. Nothing
                // is saved here.
                l.Complete (0, 0);
                l.Active = true;
            }
        }
    }

    private Dictionary<Difficulty,LinkedList<Level>> _levels;
    private Dictionary<Difficulty,List<City>> _cities;
}
