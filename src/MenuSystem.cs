/*
 * Runs the main menu scene: Start sets up music, analytics, the profile panel and which entries
 * are visible, then shows one starting screen. Navigation keeps currentMenu as the screen in
 * front, pairing slide-out and slide-in calls on MenuScreen components and refreshing the back
 * button afterwards. Starting levels, the challenge, new games and profile switches each change
 * the current level or profile and then call DoFadeOut with a follow-up action that either begins
 * play or reloads the start scene.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;

public class MenuSystem : BaseMenuSystem
{
    public static NumberFormatInfo NumberFormat { get; private set; }

    public dfControl        currentMenu;
    
    public dfControl        mainMenu;
    public dfControl        levelMenu;
    public dfControl        highscoresMenu;
    public dfControl        ProfilesMenu;

    public AudioSource      Soundtrack;
    public dfLabel          miNewGame;
    public dfControl        miContinue;
    public dfControl        miChallenge;
    public dfControl        miChallengeActive;
    public dfControl        miChallengeInactive;
    public dfLabel          miChallengeInactiveDesc;
    public dfLabel          miQuit;

    public dfControl        BackButton;

    public AudioClip        switchSound;

    public dfLabel          ProfileTitle;
    public dfLabel          ProfileMoney;
    public dfLabel          ProfileStars;
    public dfControl        ProfilePanel;

    private GameManager     _gm;

    public override void Awake()
    {
        base.Awake();

        // Money is grouped with dots; UpdateProfilePanel uses this, so 1234567 shows as 1.234.567.
        NumberFormat = new NumberFormatInfo();
        NumberFormat.NumberGroupSeparator = ".";
    }

    new public void Start()
    {
        base.Start();

        GoogleAnalytics ga = FindObjectOfType<GoogleAnalytics>();
        if (ga != null)
        {
            ga.DelayedStart();
        }

        GoogleAnalytics.LogScreen("Main Menu");

        GameManager.instance.GameSettings.MusicSource = (AudioSource)Instantiate(Soundtrack, Camera.main.transform.position, Quaternion.identity);

        _gm = GameManager.instance;

        // Objects tagged DebugElement only survive in debug builds.
        if (!Debug.isDebugBuild)
        {
            GameObject[] debugElements = GameObject.FindGameObjectsWithTag("DebugElement");
            foreach (GameObject o in debugElements)
            {
                Destroy(o);
            }
        }

        UpdateProfilePanel();

        // A profile that has begun a game gets Continue and Challenge entries; Challenge is active
        // once the profile's total stars unlock it, otherwise it shows the star requirement.
        if (Profiles.Current.Active)
        {
            miContinue.Show();
            miChallenge.Show();

            if (UnlockManager.Instance.IsUnlocked(Unlocks.Challenge, Profiles.Current.StarsTotal))
            {
                miChallengeInactive.Hide();
                miChallengeActive.Show();
            }
            else
            {
                miChallengeInactiveDesc.Text = "[sprite \"star_inactive\"]" + UnlockManager.Instance.UnlockStarsReq(Unlocks.Challenge)+" to unlock";

                miChallengeActive.Hide();
                miChallengeInactive.Show();
            }
        }
        else
        {
            miContinue.Hide();
            miChallenge.Hide();
            miNewGame.Show();
        }

        // With two or more profiles in use, the new-game entry is relabelled, matching
        // StartNewGame, which then opens the profile list.
        if (Profiles.ActiveProfiles >= 2)
        {
            miNewGame.Text = "Switch Profile";
        }

        // One-shot request to open on the level menu; clearing it keeps later visits on the
        // default screen.
        if (GameManager.instance.ShowMainLevelMenu)
        {
            currentMenu = levelMenu;
            GameManager.instance.ShowMainLevelMenu = false;
        }

        // All four screens are hidden first so only currentMenu is visible on entry.
        mainMenu.Hide();
        levelMenu.Hide();
        highscoresMenu.Hide();
        ProfilesMenu.Hide();

        currentMenu.Show();

        IAPManager iapManager = FindObjectOfType(typeof(IAPManager)) as IAPManager;
        if (iapManager != null)
        {
            iapManager.Init();
        }

        UpdateBackButton();
    }

    new public void Update()
    {
        MenuScreen cMenu = (MenuScreen)currentMenu.GetComponent(typeof(MenuScreen));

        // Escape asks to quit from a root screen; elsewhere an open popup consumes it first, and
        // only otherwise does the menu step back.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (cMenu.parentMenu == null)
            {
                quitApplication();
            }
            else if (PopupBox.OnEscape() == false)
            {
                showParentMenu();
            }
        }
    }

    public void UpdateBackButton()
    {
        if (BackButton != null)
        {
            MenuScreen cMenu = (MenuScreen)currentMenu.GetComponent(typeof(MenuScreen));
            // A root screen has no parent to return to, so the button slides out; otherwise it is
            // shown in front and slides in.
            if (cMenu.parentMenu == null)
            {
                BackButton.GetComponent<TweenHandler>().PlayTween("MoveOut");
            }
            else
            {
                BackButton.Show();
                BackButton.BringToFront();
                BackButton.GetComponent<TweenHandler>().PlayTween("MoveIn");
            }
        }
    }

    public void ClickBackButton()
    {
        showParentMenu();
    }

    public void quitApplication()
    {
        Reign.MessageBoxManager.Show("Quit?", "Are you sure you want to quit Rocket Crisis?", Reign.MessageBoxTypes.YesNo, QuitCallback);
    }

    private void QuitCallback(Reign.MessageBoxResult result)
    {
        if (result == Reign.MessageBoxResult.Yes)
        {
            // Quitting runs through a coroutine that yields once before saving preferences and
            // exiting.
            StartCoroutine(DelayQuitApplication().GetEnumerator());
        }
    }

    public void CompleteQuitApplication()
    {
        StartCoroutine(DelayQuitApplication().GetEnumerator());
    }

    public void ResetData()
    {
        // Wipes every stored preference key, not only the current profile's.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    public void UnlockAll()
    {
        StartCoroutine(DelayUnlock().GetEnumerator());
    }

    public void ShowLevelMenu()
    {
        showChildMenu(levelMenu);
    }

    public void ShowHighscores()
    {
        showChildMenu(highscoresMenu);
    }

    public void ShowProfiles()
    {
        showChildMenu(ProfilesMenu);
    }

    public void StartNewGame()
    {
        // With no profile in use yet, the current profile starts at the first level directly;
        // otherwise the player picks a slot from the profile list.
        if (Profiles.ActiveProfiles == 0)
        {
            _gm.Levels.SetFirstToCurrent();

            Profiles.Current.Active     = true;

            DoFadeOut(ActionStartLevel);
        }
        else
        {
            ShowProfiles();
        }
    }

    public void StartNewGame(Profile p)
    {
        // Choosing an unused slot makes it current and starts its first level.
        Profiles.Current = p;
        _gm.Levels.SetFirstToCurrent();

        Profiles.Current.Active = true;

        DoFadeOut(ActionStartLevel);
    }

    public void StartLevel(Level level)
    {
        Levels.Current = level;

        DoFadeOut(ActionStartLevel);
    }

    public void StartChallenge()
    {
        Levels.Current = Levels.ChallengeLevel;

        DoFadeOut(ActionStartLevel);
    }

    public void ActionStartLevel()
    {
        _gm.StartPlaying();
    }

    public void SwitchProfile(Profile profile)
    {
        _gm.SwitchProfile(profile);

        // The start scene is reloaded after the fade, rebuilding the menu for the newly selected
        // profile.
        DoFadeOut(ActionSwitchProfile);
    }

    public void ActionSwitchProfile()
    {
        Application.LoadLevel("StartMenu");
    }

    private void showParentMenu()
    {
        MenuScreen cMenu = (MenuScreen)currentMenu.GetComponent(typeof(MenuScreen));
        if (cMenu.parentMenu != null)
        {
            AudioUtil.PlayClipAtPoint(switchSound, Camera.main.transform.position, 1);

            MenuScreen pMenu = cMenu.parentMenu.GetComponent<MenuScreen>();

            cMenu.gotoParent();
            pMenu.showFromChild();

            // Must change before UpdateBackButton, which reads currentMenu to choose the button
            // state.
            currentMenu = cMenu.parentMenu;

            UpdateBackButton();
        }
    }

    private void showChildMenu(dfControl childMenu)
    {
        AudioUtil.PlayClipAtPoint(switchSound, Camera.main.transform.position, 1);

        MenuScreen cMenu = (MenuScreen)currentMenu.GetComponent(typeof(MenuScreen));

        cMenu.gotoChild();

        MenuScreen chMenu = (MenuScreen)childMenu.GetComponent(typeof(MenuScreen));
        chMenu.showFromParent();

        currentMenu = childMenu;

        UpdateBackButton();
    }

    private IEnumerable DelayQuitApplication()
    {
        yield return new WaitForSeconds(0);
        PlayerPrefs.Save();
        Application.Quit();
    }

    private IEnumerable DelayUnlock()
    {
        // Waits one second, then unlocks all levels, sets the current profile's money to 1000000
        // and saves it.
        yield return new WaitForSeconds(1);

        _gm.Levels.UnlockAll();
        Profiles.Current.Money = 1000000;
        Profiles.Current.Save();
        UpdateEventBinders();
    }

    public void UpdateProfilePanel()
    {
        if (Profiles.Current != null && Profiles.Current.Active)
        {
            string displayName = Profiles.Current.DisplayName;
            ProfileTitle.Text = displayName;
            // Zero is special-cased because the "##,#" pattern prints nothing for 0.
            ProfileMoney.Text = "$ " + (Profiles.Current.Money == 0 ? "0" : Profiles.Current.Money.ToString("##,#", NumberFormat));
            ProfileStars.Text = "[sprite \"stargold_96\"] " + Profiles.Current.StarsTotal;

            ProfilePanel.Show();
        }
        else
        {
            ProfilePanel.Hide();
        }
    }
}
