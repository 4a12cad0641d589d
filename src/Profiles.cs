/*
 * Keeps the set of profiles and the current one in static fields that every Profiles instance
 * shares, so the constructor must run before any static member is used. The list of ids is stored
 * in PlayerPrefs under "pfs" as ids joined by semicolons, and the current id is stored under
 * "cpf". LoadProfiles rebuilds each listed profile and picks the current one, or creates three
 * starting profiles when no list is stored. Setting Current also passes the profile to Levels and
 * records its id only once the profile has been saved.
 */
using UnityEngine;
using Smooth.Slinq;
using System.Collections.Generic;

public class Profiles
{
    private static Profile _current;
    private static Dictionary<int, Profile> _profiles;
    private static Levels _levels;

    public Profiles (Levels levels)
    {
        // Each construction replaces the shared Levels reference and the dictionary, dropping any
        // profiles an earlier instance held.
        _levels = levels;
        _profiles = new Dictionary<int, Profile>();
    }
    public static Profile Current
    {
        get
        {
            return _current;
        }

        set
        {
            _current = value;
            // Levels is told of every change. The id is recorded only for profiles that are no
            // longer New, so an unsaved profile is not picked as current on the next load.
            _levels.CurrentProfile = _current;
            if (!_current.New) PlayerPrefs.SetInt("cpf", _current.Id);
        }
    }

    public Dictionary<int, Profile> GetProfiles()
    {
        return _profiles;
    }

    public void SaveProfileList()
    {
        string pfs = string.Empty;
        foreach (KeyValuePair<int, Profile> p in _profiles)
        {
            // Ids 0, 1 and 2 become "0;1;2", in the dictionary's enumeration order.
            pfs += (pfs == string.Empty ? string.Empty : ";") + p.Value.Id;
        }
        PlayerPrefs.SetString("pfs", pfs);
    }

    public void LoadProfiles()
    {
        _profiles = new Dictionary<int, Profile>();

        string pfs = PlayerPrefs.GetString("pfs");
        if (pfs != string.Empty)
        {
            int cpf = PlayerPrefs.GetInt("cpf");
            string[] parts = pfs.Split(new char[] { ';' } );
            Profile currentProfile = null;
            foreach (string p in parts)
            {
                int pID = System.Convert.ToInt32(p);
                Profile profile = new Profile(this, pID);
                profile.Load();
                _profiles.Add(profile.Id, profile);
                // The first listed profile is the fallback, and a later one whose id matches the
                // stored cpf replaces it. With "0;1;2" and cpf 1, profile 1 becomes current.
                if (currentProfile == null || profile.Id == cpf) currentProfile = profile;
            }
            Current = currentProfile;
        }
        else
        {
            CreateStartProfiles();
            Current = _profiles[0];
        }
    }

    public void CreateStartProfiles()
    {
        for (int i = 0; i < 3; ++i)
        {
            Profile profile = new Profile(this, i);
            // Saved at once, so each starting profile is stored, is no longer New, and can be
            // recorded as current.
            profile.Save();
            _profiles.Add(profile.Id, profile);
        }
        SaveProfileList();
    }

    public void CreateNewProfile()
    {
        // Ids 0, 1 and 2 give a new id of 3; with no profiles the new id is 0. The new profile is
        // neither saved nor written to the stored id list here.
        int maxID = -1;
        foreach (KeyValuePair<int, Profile> kv in _profiles)
        {
            maxID = Mathf.Max(maxID, kv.Value.Id);
        }
        Profile p = new Profile(this, maxID + 1);
        _profiles.Add(p.Id, p);
        Current = p;
    }

    public void UseDebugProfile()
    {
        Profile p = new Profile(this, -1);
        p.Money = 1000000;
        p.TutorialNuke = true;
        p.TutorialMoneyBlimp = true;
        _profiles.Add(p.Id, p);
        Current = p;
    }

    public static int ActiveProfiles
    {
        get { return _profiles.Slinq().Where(p => p.Value.Active).Count();  }
    }

    public static int EmptyProfiles
    {
        get { return _profiles.Slinq().Where(p => !p.Value.Active).Count(); }
    }
}
