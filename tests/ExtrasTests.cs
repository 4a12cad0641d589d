using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The screenshot key, the menu's background capture and the immediate-mode EndScreen.
/// </summary>
public class ExtrasTests {

	static GameObject Find(string name) {
		return Host.SceneObjects.First(go => go.name == name);
	}

	[Fact]
	public void F9WritesAScreenshotIntoTheDataFolder() {
		string data = TestGame.Start();
		TestGame.Do("key F9");

		string[] shots = Directory.GetFiles(data, "RS_Screen_*.png");
		Assert.Single(shots);
		byte[] png = File.ReadAllBytes(shots[0]);
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
		Assert.Matches(@"RS_Screen_\d{18}\.png$", shots[0]);
	}

	[Fact]
	public void TheMenuBackgroundIsGrabbedAndTheSkylineAndLowerCameraSwitchOff() {
		TestGame.Start();

		Sprite background = Find("Background").GetComponent<SpriteRenderer>().sprite;
		Assert.NotNull(background);
		Assert.Equal("GeneratedBG", background.name);
		Assert.Equal(new Vector3(0, 16, 50), Find("Background").transform.position);
		Assert.False(Find("Skyline").activeSelf);
		Assert.False(Find("Skyline Camera").activeSelf);
		Assert.True(Find("Main Camera").activeSelf);
		Assert.Equal(CameraClearFlags.SolidColor, Camera.main.clearFlags);
	}

	/// <summary>
	/// No scene holds the EndScreen: placed in one, it shows the result GameManager keeps of the
	/// last level, and its button goes to the main menu.
	/// </summary>
	[Fact]
	public void TheEndScreenShowsTheLastResultAndGoesToTheMainMenu() {
		TestGame.Start();
		new GameObject("End Screen").AddComponent<EndScreen>();
		TestGame.Do("wait 0.1");
		Assert.Equal(new[] { "YOU LOST!", "0 points", "[Main Menu]" }, Host.GuiLines);

		TestGame.Do("click New Game", "wait 1");
		GameManager.instance.addPoints(Vector3.zero, 700, 0f);
		GameManager.instance.LevelManager.WinStageTalkComplete();
		new GameObject("End Screen").AddComponent<EndScreen>();
		TestGame.Do("wait 2.5");
		Assert.Equal(new[] { "YOU WON!", "700 points", "[Main Menu]" }, Host.GuiLines.Where(l => l.Contains("WON") || l.Contains("points") || l == "[Main Menu]"));

		TestGame.Do("button Main Menu", "wait 0.1");
		Assert.Equal("MainMenu", Host.LoadedScene);
	}
}
