using UnityEngine;

/// <summary>
/// Registers what a Unity project holds as scene files and Resources: the menu scene under its two
/// names, the level scene under every scene name that City's third argument names.
/// </summary>
public static class Scenes {

	public static readonly string[] LevelSceneNames = { "Level0", "Level1", "Level1A", "Level2", "Level2A", "Level3", "Level4", "Level6", "Endless" };

	public static void Register() {
		Host.RegisterScene("StartMenu", MenuScene.Build);
		Host.RegisterScene("MainMenu", MenuScene.Build);
		foreach (string name in LevelSceneNames) {
			Host.RegisterScene(name, name == "Endless" ? (System.Action)LevelScene.BuildEndless : LevelScene.Build);
		}
		GameObject stats = Host.Prefab("StatsManager");
		stats.AddComponent<StatsManager>();
		Host.RegisterResource("StatsManager", stats);
	}
}
