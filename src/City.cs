using System.Collections.Generic;

/// <summary>
/// A campaign city: its levels in play order and the scene they are played in.
/// </summary>
public class City {
	public City(string name, int order, string sceneName) {
		Name = name;
		Order = order;
		SceneName = sceneName;
		Levels = new List<Level>();
	}

	public string Name { get; private set; }

	public int Order { get; private set; }

	public string SceneName { get; private set; }

	public List<Level> Levels { get; private set; }

	public bool Active { get; set; }

	public Difficulty Difficulty { get; set; }

	public string DescriptionFB { get; set; }

	public void AddLevels(params Level[] levels) {
		foreach (Level level in levels) {
			level.Init(this);
			Levels.Add(level);
		}
	}
}
