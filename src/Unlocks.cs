/// <summary>
/// Unlockable modes; the win screen turns each unlocked value into notice text.
/// </summary>
public enum Unlocks { Challenge, Hard, Insane }
