/*
 * Drives the end-of-level results screen. ShowScreen hides every panel and link, saves the profile
 * and preferences, then takes one of two paths: levels without a highscore type show the campaign
 * lose panel, and the others show the score panel with optional name entry. A new highscore leads
 * to SubmitHighscore, which passes ShowFinalScreen and SubmitHighscoreInvalid as success and
 * failure callbacks, so the leaderboard or a name error appears only after the highscores manager
 * responds. Both paths also send a loss log carrying the points.
 */
using UnityEngine;

public class LoseScreen : MonoBehaviour
{
    public dfLabel              Title;
    public dfLabel              CompletionScore;
    public dfLabel              CampaignSalvage;
    public dfLabel              ChallengeSalvage;
    public dfLabel              PointScore;
    public dfLabel              PointTitle;
    public dfLabel              OldPointScore;
    public dfLabel              OldPointTitle;
    public dfPanel              CampaignLosePanel;
    public dfPanel              EnterHighscorePanel;
    public dfPanel              FinalPanel;
    public dfLabel              NameFieldTitle;
    public dfTextbox            NameTextbox;
    public GameObject           HighscoreItem;
    public dfScrollPanel        FinalHighScores;
    public dfLabel              FinalHighScoreMessage;
    public dfLabel              LinkSubmit;
    public dfLabel              LinkRetry;
    public dfLabel              LinkMainMenu;

    public void SubmitHighscore()
    {
        // Sends the typed name together with the profile's total stars and the level's points
        // truncated to int.
        int stars = GameManager.instance.Levels.TotalStars;
        int points = (int)Levels.Current.Stats.Points;

        GameManager.instance.HighscoresManager.SubmitHighscoreCallback(Levels.Current.HighScoreType, points, NameTextbox.Text, stars, ShowFinalScreen, SubmitHighscoreInvalid);
    }

    public void ShowScreen(bool finalLevel)
    {

        // Everything starts hidden so the chosen path below only has to show its own panel and
        // links.
        CampaignLosePanel.Hide();
        EnterHighscorePanel.Hide();
        FinalPanel.Hide();

        OldPointTitle.Hide();
        OldPointScore.Hide();

        LinkMainMenu.Hide();
        LinkRetry.Hide();

        FinalHighScoreMessage.Hide();

        Profiles.Current.Save();
        PlayerPrefs.Save();

        // Campaign levels, which have no highscore type, end the profile's current run before the
        // lose panel is shown.
        if (Levels.Current.HighScoreType == HighScoreType.none)
        {
            //show campaign lose screen
            Profiles.Current.StopCurrentGameAndSave();
            ShowCampaignLose();
        }
        else
        {
            ShowEnterHighscore();
        }

        // On the final level the title reads as a win, retry is disabled and the main-menu link is
        // anchored to the bottom centre.
        if (finalLevel)
        {
            Title.Text = "You Won";


            LinkRetry.enabled = false;
            LinkMainMenu.Anchor = dfAnchorStyle.Bottom | dfAnchorStyle.CenterHorizontal | dfAnchorStyle.Proportional;
        }
    }

    public void ShowCampaignLose()
    {
        CampaignLosePanel.Show();
        // Completion is a fraction shown as a percentage capped at 99: 0.456 gives 45%, and 1.0
        // gives 99%, so a lost level never reads 100%.
        CompletionScore.Text = Mathf.Min((int)(Levels.Current.Stats.Completion*100), 99) + "%";
        CampaignSalvage.Text = "$ " + GameManager.FormatPoints(Levels.Current.Stats.LevelMoney);

        LinkMainMenu.Show();
        LinkRetry.Show();

        GameManager.instance.HighscoresManager.SubmitLog(Levels.Current, GameEndStatus.Lost, -1, -1, -1, (int)Levels.Current.Stats.Points);
    }

    public void ShowEnterHighscore()
    {
        int points = (int)Levels.Current.Stats.Points;
        EnterHighscorePanel.Show();
        PointScore.Text = GameManager.FormatPoints(points);
        ChallengeSalvage.Text = "$ " + GameManager.FormatPoints(Levels.Current.Stats.LevelMoney);

        int oldPoints = Profiles.Current.GetHighScore(Levels.Current.HighScoreType);
        // The stored best is replaced only by a positive score strictly above it; an equal score
        // does not count. In this branch the retry and main-menu links stay hidden from
        // ShowScreen, so submission is the way forward.
        if (points > 0 && points > oldPoints)
        {
            Profiles.Current.SetHighscore(Levels.Current.HighScoreType, points);
            Profiles.Current.Save();
            PlayerPrefs.Save();

            //get current name and set ability for changing
            NameFieldTitle.Show();
            NameTextbox.Show();

            PointTitle.Text = "New Highscore";

            // A profile that already has a name submits it unchanged through a read-only box;
            // otherwise the player types one, which TextboxName filters and checks for length.
            if (Profiles.Current.Name != null && Profiles.Current.Name != string.Empty)
            {
                NameFieldTitle.Text = "Name";
                NameTextbox.Text = Profiles.Current.Name;
                NameTextbox.GetComponent<TextboxName>().ReadOnly = true;
            }
            else
            {
                NameFieldTitle.Text = "Enter Name";
                NameFieldTitle.IsInteractive = true;
                NameTextbox.Text = string.Empty;
                NameTextbox.GetComponent<TextboxName>().ReadOnly = false;
            }
        }
        else
        {
            NameFieldTitle.Hide();
            NameTextbox.Hide();
            LinkSubmit.Hide();

            LinkMainMenu.Show();
            LinkRetry.Show();
        }

        IAPManager.Singleton.IncreaseRateLevelCount();

        GameManager.instance.HighscoresManager.SubmitLog(Levels.Current, GameEndStatus.Lost, -1, -1, -1, points);
    }

    public void ShowFinalScreen()
    {
        // Success callback of SubmitHighscore; if the last highscore load reported an error, its
        // message replaces the list.
        EnterHighscorePanel.Hide();
        FinalPanel.Show();

        LinkMainMenu.Show();
        LinkRetry.Show();

        if (GameManager.instance.HighscoresManager.ErrorLastLoad)
        {
            FinalHighScoreMessage.Text = GameManager.instance.HighscoresManager.LastError;
            FinalHighScoreMessage.Show();
            FinalHighScores.Hide();
        }
        else
        {
            // Each entry gets an increasing ZOrder, so rows stack in the order HighScoresPivot
            // yields them, and each is sized to the scroll panel's width.
            int sortOrder = 0;
            foreach (HighScore h in GameManager.instance.HighscoresManager.HighScoresPivot)
            {
                GameObject item = (GameObject)Instantiate(HighscoreItem);
                item.GetComponent<HighscoreItem>().Init(2, h.Marked, h.Rank, h.Score, h.Name, h.Stars);
                dfPanel panel = item.GetComponent<dfPanel>();
                panel.ZOrder = sortOrder++;
                panel.Width = FinalHighScores.Width;
                FinalHighScores.AddControl(panel);
            }
        }
    }

    public void SubmitHighscoreInvalid()
    {
        // Failure callback of SubmitHighscore; the message is shown in the name box's hint label.
        NameTextbox.GetComponent<TextboxName>().ShowHintError("Invalid name. Please try another.");
    }
}
