using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level page: every city of the current difficulty as a city row, its levels and a spacer,
/// shown through LevelSelectTile rows. It also points the main page's Continue item at the level
/// to play next.
/// </summary>
public class LevelSelectScreen : MonoBehaviour {
	public dfScrollPanel LevelsList;
	public dfPanel LevelTile;
	public MenuSystem MenuSystem;
	public MenuItemLevel ContinueItem;

	private int _shownCompleted = -1;

	public void Start() {
		Reload();
	}

	public void Update() {
		// Progress can change while the menu is open (unlock all in a debug build).
		if (GameManager.instance.Levels.TotalCompleted != _shownCompleted) {
			Reload();
		}
	}

	public void Reload() {
		Levels levels = GameManager.instance.Levels;
		_shownCompleted = levels.TotalCompleted;

		List<Level> rows = new List<Level>();
		Level continueLevel = null;
		Level lastLevel = null;

		foreach (City city in levels.GetCities(false, levels.CurrentDifficulty)) {
			rows.Add(new Level(city));
			foreach (Level level in city.Levels) {
				rows.Add(level);

				if (continueLevel == null && level.Active && !level.Completed) {
					continueLevel = level;
				}
				lastLevel = level;
			}
			rows.Add(new Level());
		}

		LevelsList.Virtualize(rows, LevelTile);

		if (ContinueItem != null) {
			ContinueItem.Menu = MenuSystem;
			// With the whole campaign completed, Continue replays its last level.
			ContinueItem.Level = continueLevel != null ? continueLevel : lastLevel;
		}
	}
}
