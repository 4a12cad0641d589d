/*
 * Holds fixed star thresholds per mode behind a lazily created shared instance, and checks star
 * counts against them.
 */
using System.Collections.Generic;


/// <summary>
/// Star totals that unlock each mode.
/// </summary>
public class UnlockManager {
    Dictionary<Unlocks, int> _unlocks;
    static UnlockManager _instance;
    
    public UnlockManager()
    {
        _unlocks = new Dictionary<Unlocks, int>();
        
        _unlocks.Add(Unlocks.Challenge, 30);
        _unlocks.Add(Unlocks.Hard, 45);
        _unlocks.Add(Unlocks.Insane, 130);
    }
    
    public static UnlockManager Instance {
        get {
            if (_instance == null) {
                _instance = new UnlockManager();
            }
            return _instance;
        }
    }
    
    public List<Unlocks> GetUnlocked(int oldStars, int newStars)
    {
        List<Unlocks> list = new List<Unlocks>();
        foreach (KeyValuePair<Unlocks, int> k in _unlocks) {
            // A threshold must lie above oldStars and at or below newStars, so going from 40 to 50
            // stars reports only Hard (45), and equal totals report nothing.
            if (k.Value > oldStars && k.Value <= newStars) {
                list.Add(k.Key);
            }
        }
        return list;
    }
    
    public bool IsUnlocked(Unlocks ul, int stars)
    {
        // Throws KeyNotFoundException for a mode without a threshold; reaching the threshold
        // exactly counts as unlocked.
        return _unlocks[ul] <= stars;
    }
    
    public int UnlockStarsReq(Unlocks ul)
    {
        return _unlocks[ul];
    }
}
