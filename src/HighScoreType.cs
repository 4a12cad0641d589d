/// <summary>
/// Which server highscore list a score goes to, sent by its name.
/// </summary>
public enum HighScoreType { none, Campaign, Challenge }
