/*
 * Runs the in-game GUI for one level: title labels, pause, win, lose and upgrade panels, score,
 * nuke and money readouts, floating bars and point or money popups placed over world objects.
 * Awake registers the component with GameManager and builds the shared number format. Start hides
 * and disables every panel, fills the popup-prefab lookups and either shows the rate panel or
 * tells LevelManager the GUI is ready. GameManager and gameplay code then drive it through the
 * Show, Update and Attach methods, while buttons and the Escape key route through Click handlers
 * that fade out before running the matching Action method.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameplayGUI : BaseMenuSystem
{
    public dfControl GamePanel;
    public dfControl ShopPanel;
    public dfControl InGamePanel;
    public dfControl WinPanel;
    public dfControl LosePanel;
    public dfControl PausePanel;

    public dfLabel CityTitle;
    public dfLabel LevelTitle;
    public dfLabel StageTitle;
	
    public dfLabel WinStarsExisting;
	
    public dfLabel PauseCityTitle;
    public dfLabel PauseLevelTitle;
    public dfLabel PauseStarsExisting;
    public dfLabel PauseLevelRecordExisting;
    public dfLabel PauseTotalScoreExisting;
    public dfLabel UpgradeLevelTitle;
    
    /// <summary>
    /// Shared by every formatting call in this class; Awake sets its group separator to ".", so
    /// 12345 with the "##,#" pattern becomes "12.345".
    /// </summary>
    public static System.Globalization.NumberFormatInfo NumberFormat { get; private set; }

    public dfPanel RatePanel;

    public dfLabel LoadingTip;
    List<string> _tips = new List<string>() 
    {
        "Earn UPGRADE CREDITS by replaying earlier levels",
        "Obtain 30 stars to unlock HARD mode"
    };

    public dfLabel Points;
    public dfLabel Nukes;
    public dfLabel Money;

    public dfLabel BuffAnnounce;
    public dfLabel BuffAnnounceTitle;
    /// <summary>
    /// Saved in Start so each ShowBuffAnnouncement can put the title back where it started, since
    /// its position may change between announcements.
    /// </summary>
    Vector3 _buffAnnounceTitlePos;
    
    public GameObject HealthBar;
    public GameObject ReloadBar;
    public GameObject BarCounter;
    public GameObject PopupPoints;
    public GameObject PopupPointsBig;
    public GameObject SkillShot;
    public GameObject PopupMoney;
    public GameObject[] PopupPointSprites;
    public GameObject[] PopupSkillShotSprites;
    public GameObject[] PopupMoneySprites;

    public GameplayBuffList BuffList;

    public dfLabel NoticeTitle;
    public dfLabel NoticeContent;

    public dfProgressBar BossHealthBar;
    /// <summary>
    /// Set once ShowBossHealth runs; Start reads it so that a boss bar shown before Start is not
    /// hidden again.
    /// </summary>
    bool _bossHealthVisible = false;

    /// <summary>
    /// Every bar made by AttachHealthBar; ShowGame sends each one to the back so the game panel
    /// draws over them.
    /// </summary>
    List<dfControl> _healthBars;

    /// <summary>
    /// Prefabs keyed by the point value they show; a popup whose value has no entry falls back to a
    /// text label.
    /// </summary>
    Dictionary<int, GameObject> _popupPointSprites;
    Dictionary<PopupTitleType, GameObject> _PopupSkillShotSprites;
    /// <summary>
    /// Keyed by money amount in the same way as the point sprites; amounts with no entry use a
    /// PopupMoney label.
    /// </summary>
    Dictionary<int, GameObject> _popupMoneySprites;
        
    public void ClickRetry()
    {
        DoFadeOut(ActionRetry);
    }

    public void ClickMainMenu()
    {
        DoFadeOut(ActionMainMenu);
    }

    public void ClickMainMenuLevels()
    {
        DoFadeOut(ActionMainMenuLevels);
    }

    public void ClickResumeGame()
    {
        PauseGame(false);
    }

    public void ClickPauseGame()
    {
        if (GameManager.instance.LevelManager.Playing)
        {
            PauseGame(true);
        }   
    }

    public void ClickQuitGame()
    {
        // Logs the quit, then submits the run to the highscore log as a quit, passing -1 for three
        // values and the current points, and saves the profile before the fade starts.
        GoogleAnalytics.LogScreen(Levels.Current.PrintAnalytics + ": Quit");
        GameManager.instance.HighscoresManager.SubmitLog(Levels.Current, GameEndStatus.Quit, -1, -1, -1, (int)GameManager.instance.points);
        Profiles.Current.StopCurrentGameAndSave();
        DoFadeOut(ActionQuitGame);
    }

    /// <summary>
    /// Unity calls this when the app gains or loses focus; losing focus during play pauses the game
    /// so the player does not come back to a running level.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (!focus && GameManager.instance.LevelManager.Playing)
        {
            PauseGame(true);
        }    
    }

    /// <summary>
    /// The Paused checks keep a repeated call from dimming or swapping panels twice; the Paused
    /// flag itself is written on every call, even when nothing else changed.
    /// </summary>
    public void PauseGame(bool pause)
    {
        if (pause)
        {
            if (!GameManager.instance.LevelManager.Paused)
            {
                BackDim.Dim(true);
                InGamePanel.Hide();
                PausePanel.enabled = true;
                
                // GamePanel is raised before PausePanel so the pause panel ends up drawn above
                // both the game panel and everything else.
                GamePanel.BringToFront();
                PausePanel.BringToFront();
                PausePanel.Show();
            }        
        }
        else
        {
            if (GameManager.instance.LevelManager.Paused)
            {
                BackDim.Dim(false);
                PausePanel.Hide();
                PausePanel.enabled = false;
                InGamePanel.Show();
            }        
        }

        GameManager.instance.LevelManager.Paused = pause;
    }
    
    public void QuitFromNonPlayScreen()
    {
        DoFadeOut(ActionQuitGame);
    }

    public void ActionQuitGame()
    {         
        // Resets the time scale to normal before leaving, since the next scene would otherwise
        // inherit whatever scale the level left behind.
        Time.timeScale = 1;
        // Challenge levels have no entry in the level menu, so they return to the main menu
        // instead.
        if (Levels.Current.HighScoreType == HighScoreType.Challenge)
        {
            GameManager.instance.GoToMainMenu();
        }
        else
        {
            GameManager.instance.GoToMainMenu_LevelMenu();
        }
    }

    public void ActionRetry()
    {
        GameManager.instance.ReplayCurrentLevel();
    }

    public void ActionMainMenu()
    {
        GameManager.instance.GoToMainMenu();
    }

    public void ActionMainMenuLevels()
    {
        if (Levels.Current.HighScoreType == HighScoreType.Challenge)
        {
            GameManager.instance.GoToMainMenu();
        }
        else
        {
            GameManager.instance.GoToMainMenu_LevelMenu();
        }
    }

    // Called by gamemanager
    public void Init(Level level)
    {
        CityTitle.Text = level.City.Name;

        // Index is zero-based, so index 0 named "Harbor" shows as "1. Harbor".
        LevelTitle.Text = (level.Index + 1) + ". " + level.Name;

        PauseCityTitle.Text = level.City.Name;
        PauseLevelTitle.Text = (level.Index + 1) + ". " + level.Name;
    }

    /// <summary>
    /// The money value the counter is heading toward; Money.Text lags behind it while a count is
    /// running.
    /// </summary>
    int _displayMoney;
    public int DisplayMoney
    {
        get
        {
            return _displayMoney;
        }
        set
        {
            // When counting is on, the text is not written here; Update animates it over 0.5
            // seconds. The start value is captured only if no count is running, so a second change
            // during a count keeps the first start value.
            if (_countMoney)
            {
                if (_moneyCountTime <= 0)
                {
                    _tempDisplayMoney = _displayMoney;
                }
                _moneyCountTime = 0.5f;
                _displayMoney = value;
            }
            else
            {
                _displayMoney = value;
                // The "##,#" pattern turns 0 into an empty string, so zero is written out as "0".
                Money.Text = "$ " + (_displayMoney == 0 ? "0" : _displayMoney.ToString("##,#", NumberFormat));
            }
        }
    }

    
    public override void Awake()
    {
        base.Awake();

        // Group separator "." makes 1500 appear as "1.500" in points, money and popups.
        NumberFormat = new System.Globalization.NumberFormatInfo();
        NumberFormat.NumberGroupSeparator = ".";
        
        _healthBars = new List<dfControl>();


        // Registers early so GameManager can reach this GUI before Start runs.
        GameManager.instance.registerGameplayGUI(this);
    }

    public override void Start()
    {
        _popupPointSprites = new Dictionary<int, GameObject>();
        _PopupSkillShotSprites = new Dictionary<PopupTitleType, GameObject>();
        _popupMoneySprites = new Dictionary<int, GameObject>();

        // Each prefab is keyed by the value its own component reports; two prefabs with the same
        // key would make Dictionary.Add throw.
        if (PopupPointSprites != null)
        {
            foreach (var obj in PopupPointSprites)
            {
                int points = obj.GetComponent<PoolPointsObject>().Points;
                _popupPointSprites.Add(points, obj);
            }
        }

        if (PopupSkillShotSprites != null)
        {
            foreach (var obj in PopupSkillShotSprites)
            {
                PopupTitleType type = obj.GetComponent<PoolPointsTitleObject>().Type;
                _PopupSkillShotSprites.Add(type, obj);
            }
        }

        if (PopupMoneySprites != null)
        {
            foreach (var obj in PopupMoneySprites)
            {
                int points = obj.GetComponent<PoolPointsObject>().Points;
                _popupMoneySprites.Add(points, obj);
            }
        }

        // Player does not know that it's a challenge, so just show the same number.
        var levelName = (Levels.Current.HighScoreType == HighScoreType.Challenge) ? Levels.Current.Name :
            Levels.Current.Index + 1 + ". " + Levels.Current.Name;

        CityTitle.Text = Levels.Current.City.Name;
        LevelTitle.Text = levelName;
        // Names longer than 12 characters are shrunk to 80% on both the level and pause titles so
        // they fit.
        if (levelName.Length > 12)
        {
            LevelTitle.TextScale *= 0.8f;
            PauseLevelTitle.TextScale *= 0.8f;
        }

        PauseCityTitle.Text = Levels.Current.City.Name;
        PauseLevelTitle.Text = levelName;

        UpgradeLevelTitle.Text = levelName;

        // Fetched before any ShowMoney call, which plays this tween to fade the money readout.
        _moneyHideTween = Money.GetComponent<dfTweenFloat>();
		
		// Written while _countMoney is still false, so the starting money goes straight into the
		// label with no count animation.
		DisplayMoney = (int)Profiles.Current.Money;
        _countMoney = true;

        if ((bool)Levels.Current.Completed)
        {
            string stars = string.Empty;
            // Builds three star sprites, gold for each earned star and grey for the rest; Stars =
            // 2 gives gold, gold, grey.
            for (int i = 0; i < 3; i++)
            {
                if (i < (int)Levels.Current.Stars)
                {
                    stars += "[sprite \"star_gold2dark_96\"]";
                }
                else
                {
                    stars += "[sprite \"star_grey_96\"]";
                }
            }
            PauseStarsExisting.Text = stars;
            WinStarsExisting.Text = stars;
        }
        else
        {
            // An uncompleted level has no stars to show, so both star labels are removed rather
            // than left empty.
            Destroy(PauseStarsExisting);
            Destroy(WinStarsExisting);
        }

        if (Levels.Current.HighScoreType == HighScoreType.Challenge)
        {
            // Challenge runs hide the total score row, relabel the record row and re-anchor it to
            // the centre so it fills the freed space.
            PauseTotalScoreExisting.Parent.Hide();
            ((dfLabel)PauseLevelRecordExisting.Parent).Text = "Challenge Record";
            PauseLevelRecordExisting.Parent.Anchor = dfAnchorStyle.Top | dfAnchorStyle.Bottom | dfAnchorStyle.CenterHorizontal | dfAnchorStyle.Proportional;
            // A record of 0 shows as "-" instead of a zero score.
            PauseLevelRecordExisting.Text = (int)Profiles.Current.CHighScore > 0 ? GameManager.FormatPoints((int)Profiles.Current.CHighScore) : "-";
        }
        else
        {
            PauseLevelRecordExisting.Text = (int)Levels.Current.HighScore > 0 ? GameManager.FormatPoints((int)Levels.Current.HighScore) : "-";
            PauseTotalScoreExisting.Text = GameManager.FormatPoints((int)Profiles.Current.HighScore);
        }
        
        ShopPanel.Hide();
        WinPanel.Hide();
        LosePanel.Hide();
        InGamePanel.Hide();
        PausePanel.Hide();

        CityTitle.Hide();
        LevelTitle.Hide();
        
        // Skips hiding the boss bar if ShowBossHealth already ran before Start.
        if (_bossHealthVisible == false)
        {
            BossHealthBar.Hide();
            BossHealthBar.enabled = false;
        }

        BuffAnnounce.Hide();
        _buffAnnounceTitlePos = BuffAnnounceTitle.Position;

        // Placed before the money label is hidden so its position below the nuke row is ready when
        // it is first shown.
        UpdateMoneyLayout();

        Money.Hide();

        // Hide and disable everything
        NoticeTitle.Hide();
        NoticeTitle.enabled = false;

        RatePanel.Hide();
        RatePanel.enabled = false;

        LoadingTip.Hide();
        LoadingTip.enabled = false;

        UpdateEventBinders();

        ShopPanel.enabled = false;
        WinPanel.enabled = false;
        LosePanel.enabled = false;
        InGamePanel.enabled = false;
        PausePanel.enabled = false;

        // Only outside debug mode, after at least one completed level and with internet available
        // does the rate prompt get a chance to show; every branch ends with
        // LevelManager.OnGUIReady, either here or after the rate panel is answered.
        if (!GameManager.DebugMode && GameManager.instance.Levels.TotalCompleted > 0
            && GameManager.instance.HighscoresManager.IsInternetAvailable)
        {
            bool isShowing = IAPManager.Singleton.ShowRateInterstitial(Levels.Current);
            if (isShowing)
            {
                // While the rate panel is up, the front dim stays on and OnGUIReady waits until
                // RateCompleted runs.
                FrontDim.Dim(true);
                GoogleAnalytics.LogEvent("Show", "Rate", "");
                RatePanel.enabled = true;

                RatePanel.Show();
                RatePanel.BringToFront();
            }
            else
            {
                // No rate prompt: the screen goes black and OfferWallCompleted fades it in and
                // releases the level.
                FrontDim.Black(true);
                OfferWallCompleted();
            }
        }
        else
        {
            // The loading tip is not used on this path, so it is destroyed and the level is
            // released at once.
            Destroy(LoadingTip.gameObject);
            FrontDim.DoFadeFromBlack();
            GameManager.instance.LevelManager.OnGUIReady();
        }

        GameManager.instance.HighscoresManager.RecheckInternetAvailable();  // This is done to make sure if player is online during gameplay
                                                                            //, but previously internet down, we will refresh it when entering menu again.
    }

    /// <summary>
    /// Keeps the loading tip on screen for 4 seconds, destroys it, waits another 0.5 seconds, then
    /// fades in and releases the level.
    /// </summary>
    public IEnumerable DelayForTip()
    {
        yield return new WaitForSeconds(4.0f);
        Destroy(LoadingTip.gameObject);
        yield return new WaitForSeconds(0.5f);
        FrontDim.DoFadeFromBlack();
        GameManager.instance.LevelManager.OnGUIReady();     // This is so that level manager will not start the game
                                                            //until the player has witnessed the fadein.
    }

    /// <summary>
    /// Shared by OfferWallCompleted and RateCompleted so LevelManager.OnGUIReady fires at most once
    /// per GUI, whichever path finishes first.
    /// </summary>
    bool _offerWallCompleted;

    public void OfferWallCompleted()
    {
        if (_offerWallCompleted == false)
        {
            _offerWallCompleted = true;
            FrontDim.DoFadeFromBlack();
            GameManager.instance.LevelManager.OnGUIReady();
        }
    }

    public void RateCompletedYes()
    {
        IAPManager.Singleton.RateYes();
        RatePanel.Hide();
        RatePanel.enabled = false;
        // Invoke calls RateCompleted by name after one second, so that method's name must not
        // change.
        Invoke("RateCompleted", 1.0f);
    }

    public void RateCompletedLater()
    {
        IAPManager.Singleton.RateLater();
        RatePanel.Hide();
        RatePanel.enabled = false;
        // Same as the Yes path but with a half-second delay.
        Invoke("RateCompleted", 0.5f);
    }

    public void RateCompleted()
    {
        if (_offerWallCompleted == false)
        {
            _offerWallCompleted = true;
            // Undoes the front dim that Start set when the rate panel was shown.
            FrontDim.Dim(false);
            GameManager.instance.LevelManager.OnGUIReady();                
        } 
    }

    bool _countMoney = false;
    dfTweenFloat _moneyHideTween;
    float _moneyCountTime;
    int _tempDisplayMoney = -1;
    public void Update()
    {
        if (_moneyCountTime > 0)
        {
            // _moneyCountTime runs from 0.5 down to 0 and is used directly as the Lerp factor, so
            // the label moves from the midpoint between the new and old values to exactly the new
            // value; from 100 to 200, it starts at 150 and ends at 200.
            _moneyCountTime -= Time.deltaTime;

            int moneyValue = (int)Mathf.Lerp(DisplayMoney, _tempDisplayMoney, _moneyCountTime);
            Money.Text = "$ " + (moneyValue == 0 ? "0" : moneyValue.ToString("##,#", NumberFormat));
        }
        
        // Escape pauses during play; outside play it acts as a back button for the shop, win and
        // lose panels.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameManager.instance.LevelManager.Playing)
            {
                if (!GameManager.instance.LevelManager.Paused)
                {
                    PauseGame(true);    
                }
            }
            else
            {
                if (ShopPanel.IsVisible)
                {
                    // GoBack returns whether the shop may close; an ad impression on screen or a
                    // popup box that consumes the Escape keeps the player on the shop.
                    bool close = ShopPanel.GetComponent<UpgradeScreen>().GoBack(); // GoBack now handles showing various dialogs
                    if ((close == true) && GameManager.instance.AdManager.isImpressionVisible() == false)
                    {
                        // On mobile, escape can be interpreted as mobile back button, so check and handle that seperately
                        if (!PopupBox.OnEscape())
                        {
                            QuitFromNonPlayScreen();
                        }
                    }
                }
                else if (WinPanel.IsVisible)
                {
                    QuitFromNonPlayScreen();
                }
                else if (LosePanel.IsVisible)
                {
                    QuitFromNonPlayScreen();
                }
            }
        }
	}

    public void ShowShop()
    {
        GoogleAnalytics.LogScreen(Levels.Current.PrintAnalytics + ": Upgrade");
        BackDim.Dim(true);
        GamePanel.Hide();
        // The game panel is disabled as well as hidden so it does not take input while the shop is
        // open.
        GamePanel.enabled = false;
        ShopPanel.enabled = true;
        ShopPanel.Show();
        // Shown with no fade so the player can see their money while shopping.
        ShowMoney(false);
    }

    public void ShowGame()
    {
        GoogleAnalytics.LogScreen(Levels.Current.PrintAnalytics + ": Play");
        foreach (dfControl health in _healthBars)
        {
            health.SendToBack();
        }

        ShopPanel.Hide();
        // The shop and rate panel objects are destroyed here, so ShowShop and the rate handlers
        // have nothing to act on once play has begun.
        Destroy(ShopPanel.gameObject);
        Destroy(RatePanel.gameObject);

        GamePanel.enabled = true;
        InGamePanel.enabled = true;

        Money.Hide();
        InGamePanel.GetComponent<GamePlayInGame>().UpdateLayout();

        GamePanel.Show();
    }

    public void ShowInGameControls()        // Only shown after pause screen
    {
        InGamePanel.Show();
    }

    public void ShowWinScreen()
    {
        GoogleAnalytics.LogScreen(Levels.Current.PrintAnalytics + ": Win");
        BackDim.DoDimOn();
        InGamePanel.Hide();
        InGamePanel.enabled = false;
        // The iterator methods return IEnumerable, so GetEnumerator is passed to StartCoroutine;
        // the panel appears two seconds later.
        StartCoroutine(ShowDelayedWinScreen().GetEnumerator());
    }

    public void ShowLoseScreen()
    {
        GoogleAnalytics.LogScreen(Levels.Current.PrintAnalytics + ": Lose");
        if (Levels.Current.HighScoreType == HighScoreType.Challenge)
        {
            GoogleAnalytics.LogEvent("StageReached", "Challenge", "" + (Levels.Current.Stats.StageReached + 1));
        }
        BackDim.DoDimOn();
        InGamePanel.Hide();
        InGamePanel.enabled = false;
        // Points and nukes are hidden only on the lose path.
        Points.Hide();
        Nukes.Hide();
        StartCoroutine(ShowDelayedLoseScreen().GetEnumerator());
    }

    IEnumerable ShowDelayedWinScreen()
    {
        yield return new WaitForSeconds(2.0f);
        
        WinPanel.enabled = true;
        GamePanel.BringToFront();
        WinPanel.BringToFront();
        WinPanel.Show();

        // Shown without the fade tween so the money stays visible on the win panel.
        ShowMoney(false);       // No fading for win panel version, instead it stays
        WinPanel.GetComponent<WinScreen>().ShowScreen();
    }
    
    IEnumerable ShowDelayedLoseScreen()
    {
        yield return new WaitForSeconds(2.0f);
        
        LosePanel.enabled = true;
        GamePanel.BringToFront();
        LosePanel.BringToFront();
        LosePanel.Show();

        LosePanel.GetComponent<LoseScreen>().ShowScreen(false);
    }

    /// <summary>
    /// Swaps the win panel for the lose panel in final-score mode, with no delay.
    /// </summary>
    public void ShowFinalScoreScreen()
    {
        WinPanel.Hide();
        WinPanel.enabled = false;

        LosePanel.enabled = true;
        LosePanel.BringToFront();
        LosePanel.Show();

        LosePanel.GetComponent<LoseScreen>().ShowScreen(true);
    }



    public void StartLevel()
    {
        InGamePanel.Show();
    }

    public void StartLevelTitle()
    {
        StartCoroutine(DelayStartLevel().GetEnumerator());
    }
    
    /// <summary>
    /// The city title shows at once and the level title one second later.
    /// </summary>
    IEnumerable DelayStartLevel()
    {
        CityTitle.Show();

        yield return new WaitForSeconds(1.0f);

        LevelTitle.Show();
    }

    public void UpdatePoints(int points)
    {
        // Zero is special-cased because "##,#" turns 0 into an empty string.
        Points.Text = (points == 0 ? "0" : points.ToString("##,#", NumberFormat));
    }

    public void UpdateNukes(int nukeCount)
    {
        // One nuke sprite per nuke; a count of 0 or below leaves the label empty.
        string str = "";
        for (int i = 0; i < nukeCount; i++)
        {
            str += "[sprite \"nukeColor\"]";
        }
        Nukes.Text = str;

        // The nuke label's content changes its height use, so the money label is moved again below
        // it.
        UpdateMoneyLayout();
    }

    public void AddBuff(PowerUpEffect powerUpEffect)
    {
        BuffList.AddBuff(powerUpEffect);
    }

	// Called by GamePlayAnnouncement
	public void ShowBuffAnnouncement(string title)
	{
        BuffAnnounceTitle.Text = title;
        // Resets position and both opacities, so a repeated announcement starts from the same
        // visible state as the first.
        BuffAnnounceTitle.Position = _buffAnnounceTitlePos;
        BuffAnnounceTitle.Opacity = 1.0f;
        BuffAnnounce.Opacity = 1.0f;
        BuffAnnounce.Show();
	}
		
    // Called by GameManager
    public void ShowStageTitle(int stageNumber)
    {
        StageTitle.Text = "Stage " + stageNumber;
        StageTitle.Opacity = 1.0f;
        StageTitle.Show();
    }

    public dfControl AttachHealthBar(ProgressBar2D followObject)
    {
        // Health bars are also kept in _healthBars so ShowGame can send them to the back.
        dfControl healthBar = AttachBar(HealthBar, followObject, Vector3.zero);
        _healthBars.Add(healthBar);
        return healthBar;
    }

    public dfControl AttachReloadBar(ProgressBar2D followObject)
    {
        return AttachBar(ReloadBar, followObject, Vector3.zero);
    }

    public dfControl AttachBarCounter(ProgressBar2D followObject, Vector3 offsetPos)
    {
        dfControl counterBar = AttachBar(BarCounter, followObject, offsetPos);
        return counterBar;
    }

    /// <summary>
    /// Creates a bar from the prefab, adds it to this GUI, and places it by converting the followed
    /// object's world position plus offset to screen then GUI coordinates. Subtracting half the
    /// width centres it and subtracting the height puts its bottom edge at that point; a 40 by 8
    /// bar at GUI (200, 300) gets RelativePosition (180, 292).
    /// </summary>
    dfControl AttachBar(GameObject barType, ProgressBar2D followObject, Vector3 offsetPos)
    {
        dfControl bar = ((GameObject)Instantiate(barType)).GetComponent<dfControl>();
        GetComponent<dfGUIManager>().AddControl(bar);

        Vector3 pos = Camera.main.WorldToScreenPoint(followObject.transform.position + offsetPos);
        pos = bar.GetManager().ScreenToGui(pos);
        pos.x -= (bar.Width / 2);
        pos.y -= bar.Height;
        bar.RelativePosition = pos;

        // Sent to the back so panels and popups draw over the bar.
        bar.SendToBack();

        return bar;
    }

    public void ShowBossHealth(float maxValue, float value)
    {
        BossHealthBar.enabled = true;
        BossHealthBar.MaxValue = maxValue;
        BossHealthBar.Value = value;
        _bossHealthVisible = true;
        BossHealthBar.Show();
        // Sent to the back like the other bars so panels appear above it.
        BossHealthBar.SendToBack();
    }

    public void UpdateBossHealth(float value)
    {
        BossHealthBar.Value = value;

        if (BossHealthBar.Value <= 0)
        {
            // Hidden at zero, but _bossHealthVisible stays true, so IsBossHealthShown still
            // reports true.
            BossHealthBar.Hide();
        }
    }

    public bool IsBossHealthShown()
    {
        return _bossHealthVisible;
    }

    public float GetBossCompletion()
    {
        // Fraction of boss health removed: MaxValue 100 and Value 25 gives 0.75.
        return (BossHealthBar.MaxValue - BossHealthBar.Value) / BossHealthBar.MaxValue;
    }

    public void ShowPopupPoints(Vector3 point, int points, float delay)
    {
        // Only positive points are shown, and only when GameManager.Points is on.
        if (GameManager.Points && points > 0)
        {
            if (delay > 0)
            {
                StartCoroutine(DelayPopupPoints(point, points, delay).GetEnumerator());
            }
            else
            {
                doShowPopupPoints(point, points);
            }
        }
    }

    IEnumerable DelayPopupPoints(Vector3 point, int points, float delay)
    {
        // A value with its own sprite waits 0.9 seconds whatever the delay is.
        if (_popupPointSprites.ContainsKey(points))
        {
            yield return new WaitForSeconds(0.9f);            
            GameObject pointsSprite = ObjectPool.NewObject(_popupPointSprites[points], point, Quaternion.identity);
            pointsSprite.GetComponent<PoolPointsObject>().Init();
        }
        else
        {
            // The label is fetched from the pool after delay, then shown after 0.9 minus delay
            // more, so the text appears 0.9 seconds after the call; delay 0.3 means 0.3 plus 0.6.
            yield return new WaitForSeconds(delay);
            var popup = ObjectPool.NewDFObject(GetComponent<dfGUIManager>(), PopupPoints);
            yield return new WaitForSeconds(0.9f - delay);
            if (popup != null)
            {
                dfLabel popupPts = popup.GetComponent<dfLabel>();
                // Grouping starts above 999, so 1500 becomes "1.500" while 999 stays "999".
                popupPts.Text = (points > 999 ? points.ToString("##,#", NumberFormat) : points.ToString());
                Vector3 pos = Camera.main.WorldToScreenPoint(point);
                pos = popupPts.GetManager().ScreenToGui(pos);
                pos.x -= (popupPts.Width / 2);
                popupPts.RelativePosition = pos;
                popupPts.Show();
                popup.GetComponent<PoolDFObject>().Init();
            }
        }
    }

    void doShowPopupPoints(Vector3 point, int points)
    {
        if (_popupPointSprites.ContainsKey(points))
        {
            GameObject pointsSprite = ObjectPool.NewObject(_popupPointSprites[points], point, Quaternion.identity);
            pointsSprite.GetComponent<PoolPointsObject>().Init();
        }
        else
        {
            // Values above 5000 use the bigger label prefab.
            var popup = ObjectPool.NewDFObject(GetComponent<dfGUIManager>(), points > 5000 ? PopupPointsBig : PopupPoints);
            if (popup != null)
            {
                dfLabel popupPts = popup.GetComponent<dfLabel>();
                popupPts.Text = (points > 999 ? points.ToString("##,#", NumberFormat) : points.ToString());
                Vector3 pos = Camera.main.WorldToScreenPoint(point);
                pos = popupPts.GetManager().ScreenToGui(pos);
                pos.x -= (popupPts.Width / 2);
                popupPts.RelativePosition = pos;
                popupPts.Show();
                popup.GetComponent<PoolDFObject>().Init();
            }
        }
    }

    public void ShowSkillshot(Vector3 point, PopupTitleType title, int points)
    {
        if (GameManager.Points && points > 0)
        {
            // Indexes the lookup directly, so each title type passed here needs a prefab in
            // PopupSkillShotSprites or the lookup throws.
            GameObject pointsSprite = ObjectPool.NewObject(_PopupSkillShotSprites[title], point, Quaternion.identity);
            pointsSprite.GetComponent<PoolPointsTitleObject>().Init();
        }
    }

    public void ShowPopupMoney(Vector3 point, int money, bool small)
    {
        // An active Salvage effect multiplies the amount by its value cut to an int; 10 with
        // effectValue 2.0 becomes 20, and 2.9 also counts as 2.
        PowerUpEffect salvage = GameManager.instance.getPowerUpIfActive(typeof(Salvage));
        if (salvage != null)
        {
            money *= (int)salvage.effectValue;
        }

        // The multiplied amount is added to the profile and the level stats before display, and
        // DisplayMoney is set from the profile total, which starts the count animation.
        Profiles.Current.Money += money;
        DisplayMoney = (int)Profiles.Current.Money;
        Levels.Current.Stats.LevelMoney += money;
        ShowMoney(true);      // Make the money visible
        
        // The sprite lookup uses the multiplied amount, so a Salvage-boosted value may fall back
        // to a text label.
        if (_popupMoneySprites.ContainsKey(money))
        {
            GameObject pointsSprite = ObjectPool.NewObject(_popupMoneySprites[money], point, Quaternion.identity);
            pointsSprite.GetComponent<PoolPointsObject>().Init();
        }
        else
        {
            // Text fallback is instantiated rather than taken from the pool; small amounts use 0.8
            // scale and others 1.2.
            var popupMoney = (GameObject)Instantiate(PopupMoney);
            dfLabel popupMoneyText = popupMoney.GetComponent<dfLabel>();
            GetComponent<dfGUIManager>().AddControl(popupMoneyText);
            popupMoneyText.TextScale = (small == true ? 0.8f : 1.2f);
            popupMoneyText.Text = "$ " + money.ToString("##,#", NumberFormat);
            Vector3 pos = Camera.main.WorldToScreenPoint(point);
            pos = popupMoneyText.GetManager().ScreenToGui(pos);
            pos.x -= (popupMoneyText.Width / 2);
            popupMoneyText.RelativePosition = pos;
            popupMoneyText.Show();                        
        }
    }

    /// <summary>
    /// pos is already in GUI coordinates, unlike the world points given to the other popups. The
    /// amount raises only DisplayMoney, not the profile, and the counter animates to it.
    /// </summary>
    public void ShowWinPopupMoney(Vector3 pos, int money)         // Game won, and showing win money
    {
        if (money > 0)
        {
            DisplayMoney += money;
            ShowMoney(false);      // Make the money visible

            var popupMoney = (GameObject)Instantiate(PopupMoney);
            dfLabel popupMoneyText = popupMoney.GetComponent<dfLabel>();
            GetComponent<dfGUIManager>().AddControl(popupMoneyText);
            popupMoneyText.TextScale = 2.0f;
            popupMoneyText.OutlineSize = 4;
            popupMoneyText.BringToFront();
            popupMoneyText.Text = "$ " + (money.ToString("##,#", NumberFormat));
            // Only horizontal centring is applied; the popup's top edge sits at pos.y.
            pos.x -= (popupMoneyText.Width / 2);
            popupMoneyText.RelativePosition = pos;
            popupMoneyText.Show();
        }
    }

    /// <summary>
    /// The opacity is reset first because an earlier fade tween may have left the label
    /// transparent.
    /// </summary>
    public void ShowMoney(bool fade)
    {
        Money.Opacity = 1.0f;
        Money.Show();
        if (fade)
        {
            _moneyHideTween.Play();
        }
    }

    /// <summary>
    /// The money label sits 10 units below the nuke label's top, plus the nuke label's height when
    /// any nukes are shown.
    /// </summary>
    void UpdateMoneyLayout()
    {
        Vector3 pos = Nukes.RelativePosition;

        if (Nukes.Text != string.Empty)
        {
            pos.y += Nukes.Height;
        }
        pos.y += 10.0f;
        Money.RelativePosition = pos;
    }

    public void ShowNotice(string title, string content)
    {
        // Notice content has no separate show or hide; enabling and showing the title is what
        // makes the whole notice appear.
        NoticeTitle.enabled = true;
        NoticeTitle.Text = title;
        NoticeContent.Text = content;
        NoticeTitle.Show();
    }

    public void UpdateNotice(string content)
    {
        NoticeContent.Text = content;
    }

    public void HideNotice()
    {
        NoticeTitle.Hide();
        NoticeTitle.enabled = false;
    }

    /// <summary>
    /// Passes the nuke button press on to GameManager.
    /// </summary>
    public void FireNuke()
    {
        GameManager.instance.FireNuke();
    }
}
