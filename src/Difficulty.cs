/// <summary>
/// Four difficulty grades, from Easiest to Hard, that a City carries.
/// </summary>
public enum Difficulty { Easiest, Easy, Medium, Hard }
