using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the example does (its scenes, the menu first) on a fresh data folder, and
/// feeds it the example's commands.
/// </summary>
public static class TestGame {

	public static string Start(bool debugBuild = false, string data = null) {
		data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA", data);
		Environment.SetEnvironmentVariable("GAME_DEBUG_BUILD", debugBuild ? "1" : null);
		Host.Reset();
		Host.Errors.Clear();
		Levels.Current = null;
		Scenes.Register();
		Host.LoadScene("StartMenu");
		Host.Run(1.5f);
		return data;
	}

	/// <summary>
	/// Runs the commands, then fails on any exception the game threw meanwhile.
	/// </summary>
	public static void Do(params string[] commands) {
		foreach (string command in commands) {
			Program.Run(command);
		}
		Assert.Empty(Host.Errors);
	}

	public static string Screen() {
		return string.Join("\n", Program.Screen());
	}
}
