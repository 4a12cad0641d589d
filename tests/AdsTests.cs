/*
 * Starts a debug build in the shop, with a GameServer on a loopback port and the store answering
 * either paid or not paid. Purchase and store results are read from console output captured around
 * the commands. The rate prompt is checked in the screen text after the level scene is loaded
 * again. The paid answer and WWW_HOSTS are process-wide, so each test sets them before it plays
 * and resets or stops them in finally.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Ads, purchases and the rate prompt, through the service stand-ins.
/// </summary>
public class AdsTests {

	// A debug build with every level done, in the shop before the first level.
	static void OpenShop() {
		TestGame.Start(debugBuild: true);
		TestGame.Do("click Unlock All", "wait 1.5", "click New Game", "wait 4");
	}

	// The commands' printed lines (message boxes, store calls).
	static string Printed(params string[] commands) {
		// Console.Out is put back in finally, so a command that throws does not leave later output
		// going to this writer.
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try {
			TestGame.Do(commands);
		} finally {
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	static void FinishLevels(int count) {
		for (int i = 0; i < count; i++) {
			// Counts finished levels straight on IAPManager, without playing them.
			IAPManager.Singleton.IncreaseRateLevelCount();
		}
	}

	static bool RatePanelShownOnLevelStart() {
		// Loading the loaded scene again starts the level over, which is when the panel would
		// appear; the half second lets it show.
		Host.LoadScene(Host.LoadedScene);
		TestGame.Do("wait 0.5");
		return TestGame.Screen().Contains("Rate Panel (panel)");
	}

	[Fact]
	public void TheShopsStoreItemShowsNoPriceFromTheStoreAndAnUnpaidPurchaseIsNotGranted() {
		GameServer server = OnlineTests.StartServer(OnlineTests.Secret);
		try {
			OpenShop();
			Assert.Contains("Remove Ads Price (label)", TestGame.Screen().Split('\n'));

			string printed = Printed("click Remove Ads Price");

			Assert.Contains("Store: buy removeads - not paid", printed);
			Assert.Contains("Message box: Purchase failed - The purchase was not completed.", printed);
			Assert.False(IAPManager.Singleton.HasMadePurchase);
		} finally {
			server.Stop();
		}
	}

	[Fact]
	public void OnlyAPaidAnswerGrantsThePurchaseAndOfflineNoneStarts() {
		GameServer server = OnlineTests.StartServer(OnlineTests.Secret);
		// Static for the whole process: it is set back to false in finally, so no other test gets
		// paid answers.
		StoreService.AnswerPaidForTests(true);
		try {
			OpenShop();
			// With the server stopped and the check run again, the game sees no connection; the
			// purchase then fails before any store call is printed.
			server.Stop();
			GameManager.instance.HighscoresManager.RecheckInternetAvailable();

			string printed = Printed("wait 0.2", "click Remove Ads Price");
			Assert.Contains("Message box: Purchase failed - No internet connection found.", printed);
			Assert.DoesNotContain("Store: buy", printed);
			Assert.False(IAPManager.Singleton.HasMadePurchase);

			server.Start();
			GameManager.instance.HighscoresManager.RecheckInternetAvailable();
			printed = Printed("wait 0.2", "click Remove Ads Price");
			Assert.Contains("Message box: Purchase complete", printed);
			Assert.True(IAPManager.Singleton.HasMadePurchase);
		} finally {
			StoreService.AnswerPaidForTests(false);
			server.Stop();
		}
	}

	[Fact]
	public void TheAdManagerIsKeptIntoTheLevelAndLetsEscapeLeaveTheShop() {
		// No server listens on this port, so every request to the game's server names fails.
		OnlineTests.PointAt(GameServer.FreePort());
		OpenShop();
		Assert.Equal("Level0", Host.LoadedScene);
		Assert.NotNull(AdManager.Singleton.GetComponent<AdNetworkAdMob>());
		Assert.NotNull(AdManager.Singleton.GetComponent<AdNetworkChartboost>());
		Assert.Contains("CB: INTER FAIL Default NoAdFound", AdManager.Singleton.Message);

		TestGame.Do("key Escape", "wait 2");

		Assert.Equal("StartMenu", Host.LoadedScene);
	}

	[Fact]
	public void TheRatePromptComesAfterThreeFinishedLevelsAgainAfterLaterAndNotAfterYes() {
		// RATEBOX=1 is the server setting that allows the prompt; the RATEBOX=0 test below keeps
		// it away after three levels.
		GameServer server = OnlineTests.StartServer(OnlineTests.Secret, "RATEBOX=1");
		try {
			OpenShop();
			// Two finished levels are not enough; the third one brings the panel.
			FinishLevels(2);
			Assert.False(RatePanelShownOnLevelStart());
			FinishLevels(1);
			Assert.True(RatePanelShownOnLevelStart());

			// Later hides the panel and starts the count again: no panel now, and three more
			// levels are needed.
			TestGame.Do("click Later", "wait 1");
			Assert.DoesNotContain("Rate Panel (panel)", TestGame.Screen());
			Assert.False(RatePanelShownOnLevelStart());
			FinishLevels(3);
			Assert.True(RatePanelShownOnLevelStart());

			// Rate opens the store page, and after that even three more levels bring no prompt.
			Assert.Contains("Store: open store page", Printed("click Rate", "wait 1"));
			FinishLevels(3);
			Assert.False(RatePanelShownOnLevelStart());
		} finally {
			server.Stop();
		}
	}

	[Fact]
	public void TheServerCanTurnTheRatePromptOff() {
		GameServer server = OnlineTests.StartServer(OnlineTests.Secret, "RATEBOX=0");
		try {
			OpenShop();
			FinishLevels(3);
			Assert.False(RatePanelShownOnLevelStart());
		} finally {
			server.Stop();
		}
	}
}
