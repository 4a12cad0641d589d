/// <summary>
/// How a level ended; its name goes into the server's result log.
/// </summary>
public enum GameEndStatus { Win, Lost, Quit }
