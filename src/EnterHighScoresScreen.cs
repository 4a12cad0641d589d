/*
 * Runs the high-score step after a level and reports back through one stored callback. ShowScreen
 * chooses the path. For a campaign level with internet and a profile high score above the value
 * passed in, it hands the score to FBManager. It then either submits at once using stored server
 * credentials, or opens name entry for scores over 50000. Name entry leads to SubmitHighscore,
 * which shows the ranking panel on success or re-enables input with an error hint. In every other
 * case the callback runs immediately.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class EnterHighScoresScreen : MonoBehaviour {
  public dfPanel EnterHighscorePanel;
  public dfPanel ShowHighscorePanel;
  public dfLabel NameFieldTitle;
  public dfTextbox NameTextbox;
  public GameObject HighscoreItem;
  public dfScrollPanel FinalHighScores;
  public dfLabel FinalHighScoreMessage;

  public dfLabel SubmitHighScoreButton;

  private System.Action _callbackHighscoreDone;

  public void Start () {
    EnterHighscorePanel.Hide();
    EnterHighscorePanel.enabled = false;
    ShowHighscorePanel.Hide();
    ShowHighscorePanel.enabled = false;
  }

  public void ShowScreen (int currentHighscore, System.Action callbackHighscoreDone) {
    _callbackHighscoreDone = callbackHighscoreDone;

    if (GameManager.instance.HighscoresManager.IsInternetAvailable && Levels.Current.HighScoreType == HighScoreType.Campaign
      && Profiles.Current.HighScore > currentHighscore) {
      FBManager.Singleton.SubmitHighscore(Profiles.Current.HighScore, null);

      // With both server ID and key present, the score is submitted under the profile name and
      // HighscoresDone closes the step without name entry.
      if (Profiles.Current.ServerID != (ObscuredString)string.Empty && Profiles.Current.ServerKey != (ObscuredString)string.Empty) {
        GameManager.instance.HighscoresManager.SubmitHighscoreCallback(
          HighScoreType.Campaign, Profiles.Current.HighScore, Profiles.Current.Name, 
          Profiles.Current.StarsTotal, HighscoresDone, null);
        return;
      } else  if ((int)Profiles.Current.HighScore > 50000) {
        ShowEnterScreen();
        return;
      }
    }
    if (_callbackHighscoreDone != null) {
      _callbackHighscoreDone();
    }
  }

  public void ShowEnterScreen () {
    EnterHighscorePanel.enabled = true;
    EnterHighscorePanel.Show();
    NameTextbox.Text = string.Empty;
    NameTextbox.Focus();
    // Clearing the text and lifting ReadOnly lets a fresh name be typed each time the panel opens.
    NameTextbox.GetComponent<TextboxName>().ReadOnly = false;
  }

  public void ShowFinalScreen () {
    EnterHighscorePanel.Hide();
    EnterHighscorePanel.enabled = false;
    ShowHighscorePanel.enabled = true;
    ShowHighscorePanel.Show();

    if (GameManager.instance.HighscoresManager.ErrorLastLoad) {
      FinalHighScoreMessage.Text = GameManager.instance.HighscoresManager.LastError;
      FinalHighScoreMessage.Show();
      FinalHighScores.Hide();
    } else {
      int z = 0;

      foreach (var highScore in GameManager.instance.HighscoresManager.HighScoresPivot) {
        var hs = (GameObject)Instantiate(HighscoreItem);
        hs.GetComponent<HighscoreItem>().Init(2, highScore.Marked, highScore.Rank, highScore.Score, highScore.Name, highScore.Stars);
        var panel = hs.GetComponent<dfPanel>();
        // Each row gets an increasing ZOrder, so rows stack in the order HighScoresPivot yields
        // them, and is stretched to the scroll panel's width.
        panel.ZOrder = z++;
        panel.Width = FinalHighScores.Width;
        FinalHighScores.AddControl(panel);
      }
    }
  }

  public void HighscoresDone () {
    if (EnterHighscorePanel.enabled) {
      EnterHighscorePanel.Hide();
      EnterHighscorePanel.enabled = false;
    }
    if (ShowHighscorePanel.enabled) {
      ShowHighscorePanel.Hide();
      ShowHighscorePanel.enabled = false;
    }
    if (_callbackHighscoreDone != null) {
      _callbackHighscoreDone();
    }
  }

  public void SubmitHighscore () {
    // Disabling the button blocks a second submit while the request runs; SubmitHighscoreInvalid
    // turns it back on.
    SubmitHighScoreButton.GetComponent<LabelClickable>().ClickEnabled = false;

    NameTextbox.Hide();

    int stars = GameManager.instance.Levels.TotalStars;
    // Campaign levels submit the profile's best score; other levels submit the current level's
    // points.
    ObscuredInt score = Levels.Current.HighScoreType == HighScoreType.Campaign ? Profiles.Current.HighScore : Levels.Current.Stats.Points;

    GameManager.instance.HighscoresManager.SubmitHighscoreCallback(Levels.Current.HighScoreType, score,
      NameTextbox.Text, stars, ShowFinalScreen, SubmitHighscoreInvalid);
  }

  public void SubmitHighscoreInvalid() {
    NameTextbox.Show();
    NameTextbox.GetComponent<TextboxName>().ShowHintError("Invalid name. Please try another.");
    SubmitHighScoreButton.GetComponent<LabelClickable>().ClickEnabled = true;
  }

}
