/*
 * Runs the game against a GameServer on a free loopback port, reached through WWW_HOSTS. Other
 * players are seeded with direct HTTP calls to the same server. Highscore tests reach the lose
 * screen by setting the points and showing it, without playing. Settings tests check the values
 * the game stores and the order of AdManager's ad networks, which they read by reflection. Every
 * test stops its server in finally or before it plays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Online highscores and server settings, with the server stand-in on a free loopback port.
/// </summary>
public class OnlineTests {

	/// <summary>
	/// The signing secret that the game accepts; a server given any other, as in the
	/// wrong-signature test, gets its settings refused.
	/// </summary>
	public const string Secret = "YOUR_SECRET_KEY";
	/// <summary>
	/// The message text expected when the server cannot be reached.
	/// </summary>
	public const string Offline = "Could not reach the highscore server. Please try again later.";

	/// <summary>
	/// A started server that the game's server names point at (WWW_HOSTS is read at each request).
	/// </summary>
	internal static GameServer StartServer(string secret, params string[] settings) {
		// Each setting must be "KEY=VALUE": an entry with no '=' throws IndexOutOfRangeException,
		// text after a second '=' is dropped, and a repeated key makes ToDictionary throw.
		GameServer server = new GameServer(GameServer.FreePort(), secret, settings.ToDictionary(s => s.Split('=')[0], s => s.Split('=')[1]));
		server.Start();
		PointAt(server.Port);
		return server;
	}

	internal static void PointAt(int port) {
		// Both server names go to the same port.
		Environment.SetEnvironmentVariable("WWW_HOSTS", "games.server.example=127.0.0.1:" + port + ",test.server.example=127.0.0.1:" + port);
	}

	// Another player, registered and (with a score) on the campaign list.
	static void Seed(GameServer server, string name, int score) {
		HttpClient client = new HttpClient();
		string url = "http://127.0.0.1:" + server.Port + "/highscores.php?action=";
		// The second line of the register answer is "id|key", which signs the submit below.
		string[] idKey = client.GetStringAsync(url + "register&name=" + name).Result.Split('\n')[1].Split('|');
		// With score 0 the name is only registered: it is taken, but it is not on the list.
		if (score > 0) {
			client.GetStringAsync(url + "submit&type=Campaign&stars=3&name=" + name + "&score=" + score + "&id=" + idKey[0] + "&key=" + idKey[1]).Wait();
		}
	}

	// Plays into the first level and loses it with these points: the lose screen's highscore entry.
	static void LoseWithPoints(int points) {
		TestGame.Do("click New Game", "wait 4");
		// Sets the points straight on the level's stats, then shows the lose screen; 2.5 seconds
		// lets it finish appearing.
		Levels.Current.Stats.Points = points;
		GameManager.instance.GameplayGUI.ShowLoseScreen();
		TestGame.Do("wait 2.5");
	}

	// The highscore list's rows, in the order they were made.
	static IEnumerable<dfPanel> Rows() {
		return Host.SceneObjects.Where(go => go.name == "Highscore Row(Clone)").Select(go => go.GetComponent<dfPanel>());
	}

	static List<AdNetwork> Networks() {
		// Reads the private field by name; if it is renamed, GetField returns null and this throws
		// NullReferenceException.
		return (List<AdNetwork>)typeof(AdManager).GetField("_adNetworks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdManager.Singleton);
	}

	[Fact]
	public void ANewBestIsSubmittedUnderTheTypedNameAndTheRowsAroundItsRankShowWithItMarked() {
		GameServer server = StartServer(Secret);
		try {
			Seed(server, "Bob", 1000);
			TestGame.Start();
			LoseWithPoints(800);
			Assert.Contains("Points Title (label): New Highscore", TestGame.Screen());

			TestGame.Do("type Name Alice", "click Submit", "wait 0.5");

			string screen = TestGame.Screen();
			Assert.Contains("Player (label): Bob", screen);
			Assert.Contains("Player (label): Alice", screen);
			Assert.Single(screen.Split('\n'), line => line == "Marker (label): You");
			// The lose screen's rows are 30 apart, where the menu page below places its rows 40
			// apart.
			Assert.Equal(new[] { 0f, 30f }, Rows().Select(row => row.RelativePosition.y));
			HighScore mine = GameManager.instance.HighscoresManager.HighScoresPivot.Single(h => h.Marked);
			// 800 ranks second, below Bob's 1000.
			Assert.Equal(("Alice", 2, 800), (mine.Name, mine.Rank, mine.Score));
			Assert.Equal("Alice", Profiles.Current.Name);
			Assert.NotEqual("", (string)Profiles.Current.ServerID);
		} finally {
			server.Stop();
		}
	}

	[Fact]
	public void TheMenusHighscoresPageListsTheTopRows() {
		GameServer server = StartServer(Secret);
		try {
			Seed(server, "Bob", 1000);
			Seed(server, "Carol", 1200);
			TestGame.Start();

			TestGame.Do("click Highscores", "wait 1");

			string screen = TestGame.Screen();
			Assert.Contains("Player (label): Carol", screen);
			Assert.Contains("Player (label): Bob", screen);
			Assert.Equal(new[] { 0f, 40f }, Rows().Select(row => row.RelativePosition.y));
			Assert.Equal(new[] { "Carol", "Bob" }, GameManager.instance.HighscoresManager.Highscores.Select(h => h.Name));

			// Twenty rows of 40 in a list 560 high: a drag up brings the last ranks into it.
			for (int i = 0; i < 18; i++) {
				Seed(server, "Dave" + i, 100 + i);
			}
			TestGame.Do("click Back", "wait 1", "click Highscores", "wait 1", "drag 512 200 512 600", "wait 1");
			// Scrolled to the end: 20 rows × 40 = 800, and 800 − 560 = 240.
			Assert.Equal(240f, ((dfScrollPanel)dfGUIManager.FindControl("Highscore List")).ScrollPosition.y);
		} finally {
			server.Stop();
		}
	}

	[Fact]
	public void SignedSettingsAreStoredAndTheAdNetworksResortedAlsoAfterARestart() {
		GameServer server = StartServer(Secret, "ADMOB=2", "CHARTBOOST=5");
		string data;
		try {
			data = TestGame.Start();

			Assert.Equal(5, BaseServerSettings.GetInt(ServerSettings.CHARTBOOST));
			// The networks are sorted by priority, highest first: Chartboost at 5 comes before
			// AdMob at 2.
			Assert.Equal(new[] { "AdNetworkChartboost:5", "AdNetworkAdMob:2" }, Networks().Select(n => n.GetType().Name + ":" + n.Priority));
		} finally {
			server.Stop();
		}

		// Quit (the settings are written to disk) and start again without the server.
		Host.Shutdown();
		// No server is running now, so these values can only come from what was stored.
		TestGame.Start(data: data);

		Assert.Equal(2, BaseServerSettings.GetInt(ServerSettings.ADMOB));
		Assert.IsType<AdNetworkChartboost>(Networks()[0]);
	}

	[Fact]
	public void ASettingsAnswerWithAWrongSignatureChangesNothing() {
		GameServer server = StartServer("WRONG", "ADMOB=9", "CHARTBOOST=0");
		try {
			TestGame.Start();

			// Both settings keep their default of 1, no settings entry is stored, and each network
			// keeps priority 1.
			Assert.Equal(1, BaseServerSettings.GetInt(ServerSettings.ADMOB));
			Assert.Equal(1, BaseServerSettings.GetInt(ServerSettings.CHARTBOOST));
			Assert.Equal("", Util.LoadString("serverSettings"));
			Assert.All(Networks(), n => Assert.Equal(1, n.Priority));
		} finally {
			server.Stop();
		}
	}

	[Fact]
	public void TheNameBoxTakesThreeToTenLettersAndDigitsAndARefusedNameGoesBackToIt() {
		GameServer server = StartServer(Secret);
		try {
			Seed(server, "Taken", 0);
			TestGame.Start();
			LoseWithPoints(800);

			// Two letters are too few and eleven are too many, so Submit cannot be used.
			TestGame.Do("type Name Al");
			Assert.False(dfGUIManager.FindControl("Submit").IsInteractive);
			TestGame.Do("type Name Abcdefghijk");
			Assert.False(dfGUIManager.FindControl("Submit").IsInteractive);

			// The box drops the space and the '!', which leaves "Taken", a name already
			// registered, so the server refuses it.
			TestGame.Do("type Name Ta ken!", "click Submit", "wait 0.5");

			string screen = TestGame.Screen();
			Assert.Contains("Name (textbox): Taken", screen);
			Assert.Contains("Name Hint (label): [color red]Invalid name. Please try another.[/color]", screen);
			Assert.DoesNotContain("Final Result", screen);
			// No server ID is stored for a refused name.
			Assert.Equal("", (string)Profiles.Current.ServerID);
		} finally {
			server.Stop();
		}
	}

	[Fact]
	public void WithTheServerDownThePageAndTheSubmitShowTheErrorText() {
		GameServer server = StartServer(Secret);
		// Stopped at once: WWW_HOSTS still points at the port, but nothing listens there.
		server.Stop();
		TestGame.Start();

		TestGame.Do("click Highscores", "wait 1");
		Assert.Contains("Highscore Message (label): " + Offline, TestGame.Screen());

		// Escape leaves the highscores page, so LoseWithPoints can click New Game.
		TestGame.Do("key Escape", "wait 1");
		LoseWithPoints(800);
		TestGame.Do("type Name Alice", "click Submit", "wait 0.5");

		Assert.Contains("Highscore Message (label): " + Offline, TestGame.Screen());
		Assert.Equal("", (string)Profiles.Current.ServerID);
	}
}
