/// <summary>
/// Skill-shot popups for 2, 3 and more kills by one missile.
/// </summary>
public enum PopupTitleType { DoubleKill, TripleKill, MultiKill }
