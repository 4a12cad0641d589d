/*
 * Checks the menu scene on a first start with a fresh data folder, and a menu system built without
 * a dimmer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests {

	[Fact]
	public void TheMenuSceneOpensWithThreeEmptyProfilesOnAFirstStart() {
		TestGame.Start();

		Assert.Equal("StartMenu", Host.LoadedScene);
		Assert.Equal(3, GameManager.instance.Profiles.GetProfiles().Count);
		Assert.All(GameManager.instance.Profiles.GetProfiles().Values, p => Assert.False(p.Active));
		Assert.Contains("New Game (label): New Game", TestGame.Screen());
		// No exception was logged while the menu started.
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AMenuSystemWithoutADimmerStartsAndFadesOutAtOnce() {
		TestGame.Start();
		BaseMenuSystem menu = new GameObject("Menu Without Dimmer").AddComponent<BaseMenuSystem>();
		TestGame.Do("wait 0.1");

		bool faded = false;
		// The callback must have run before DoFadeOut returns, with no wait in between.
		menu.DoFadeOut(() => faded = true);
		Assert.True(faded);
	}
}
