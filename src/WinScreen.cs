using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result of a won level: stars from the buildings still standing, each star's money, the unlocks
/// the new star total reaches and the campaign highscore entry, then next level, retry and menu.
/// </summary>
public class WinScreen : MonoBehaviour {
	// Percentage of buildings standing needed for three and for two stars; anything less gives one.
	private const int ThreeStarBuildings = 100;
	private const int TwoStarBuildings = 50;

	public dfLabel Stars;
	public dfLabel Points;
	public dfLabel Accuracy;
	public dfLabel Buildings;

	public dfLabel LinkNextLevel;
	public dfLabel LinkRetry;
	public dfLabel LinkMainMenu;

	public EnterHighScoresScreen EnterHighScores;

	private bool _leaving;

	static int StarsForBuildings(int buildings) {
		if (buildings >= ThreeStarBuildings) {
			return 3;
		}
		if (buildings >= TwoStarBuildings) {
			return 2;
		}
		return 1;
	}

	public void ShowScreen() {
		GameManager gm = GameManager.instance;
		Level level = Levels.Current;
		LevelStats stats = level.Stats;

		gm.hasWon = true;

		int stars = StarsForBuildings(stats.Buildings);
		int oldTotalStars = gm.Levels.TotalStars;
		int oldHighscore = Profiles.Current.HighScore;

		gm.Levels.completeCurrentLevel(stars, stats.Accuracy, stats.Buildings, stats.Points);

		Stars.Text = StarsText(0);
		Points.Text = GameManager.FormatPoints(stats.Points);
		Accuracy.Text = stats.Accuracy + "%";
		Buildings.Text = stats.Buildings + "%";

		LinkNextLevel.Hide();
		LinkRetry.Hide();
		LinkMainMenu.Hide();

		StartCoroutine(ShowResults(level, stars, oldTotalStars, gm.Levels.TotalStars, oldHighscore));
	}

	IEnumerator ShowResults(Level level, int stars, int oldTotalStars, int newTotalStars, int oldHighscore) {
		GameplayGUI gui = GameManager.instance.GameplayGUI;

		for (int star = 1; star <= stars; star++) {
			yield return new WaitForSeconds(0.5f);

			Stars.Text = StarsText(star);

			// The money pops up under the star it belongs to, in GUI coordinates.
			Vector3 pos = Stars.Position;
			pos.x += Stars.Width * (star - 0.5f) / 3f;
			pos.y += Stars.Height;
			gui.ShowWinPopupMoney(pos, level.GetCompleteMoney(star));
		}

		List<Unlocks> unlocked = UnlockManager.Instance.GetUnlocked(oldTotalStars, newTotalStars);
		if (unlocked.Count > 0) {
			yield return new WaitForSeconds(0.5f);

			string content = string.Empty;
			foreach (Unlocks u in unlocked) {
				content += (content == string.Empty ? string.Empty : "\n") + UnlockText(u);
			}
			gui.ShowNotice("Unlocked", content);
		}

		yield return new WaitForSeconds(0.5f);

		if (EnterHighScores != null) {
			EnterHighScores.ShowScreen(oldHighscore, ShowLinks);
		} else {
			ShowLinks();
		}
	}

	void ShowLinks() {
		LinkNextLevel.Show();
		LinkRetry.Show();
		LinkMainMenu.Show();
	}

	/// <summary>
	/// Plays the next level; after the last level of the campaign, the final score screen follows.
	/// </summary>
	public void ClickNext() {
		if (_leaving) {
			return;
		}

		GameplayGUI gui = GameManager.instance.GameplayGUI;
		if (Levels.Current.LastInCampaign) {
			gui.HideNotice();
			gui.ShowFinalScoreScreen();
			return;
		}

		_leaving = true;
		Level next = GameManager.instance.Levels.getNextlevel();
		if (next == null) {
			gui.ClickMainMenuLevels();
			return;
		}

		Levels.Current = next;
		gui.DoFadeOut(GameManager.instance.StartPlaying);
	}

	static string StarsText(int earned) {
		string stars = string.Empty;
		for (int i = 0; i < 3; i++) {
			stars += i < earned ? "[sprite \"star_gold2dark_96\"]" : "[sprite \"star_grey_96\"]";
		}
		return stars;
	}

	static string UnlockText(Unlocks unlock) {
		switch (unlock) {
		case Unlocks.Challenge:
			return "Challenge mode";
		case Unlocks.Hard:
			return "Hard difficulty";
		default:
			return "Insane difficulty";
		}
	}
}
