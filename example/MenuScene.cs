using UnityEngine;
using static SceneGui;

/// <summary>
/// The "StartMenu" scene (also loaded as "MainMenu"), as the scene file holds it: the cameras and the
/// captured background, the GUI with MenuSystem and its four pages, the dimmer, the back button, the
/// popup box, the soundtrack, and the service objects (server settings, ads, purchases, analytics).
/// GUI coordinates: 1024x768, origin top left.
/// </summary>
public static class MenuScene {

	public static void Build() {
		Camera main = BuildCameras();

		// The back button's TweenHandler gathers its tweens in Start, which MenuSystem's Start plays:
		// Start runs in object order, so the button's object is made before the GUI root.
		dfLabel back = BuildBackButton();

		GameObject guiRoot = new GameObject("GUI Root");
		dfGUIManager manager = guiRoot.AddComponent<dfGUIManager>();
		manager.FixedWidth = 1024;
		manager.FixedHeight = 768;
		manager.RenderCamera = main;

		// MenuSystem's Awake finds the dimmer among its children and clones the back dim from it.
		DimBack dim = BuildDimBack(guiRoot);

		// Pages: the main page is the root, the others have it as their parent.
		dfPanel mainPage = Page(guiRoot, "Main Page", null);
		dfPanel levelPage = Page(guiRoot, "Level Page", mainPage);
		dfPanel highscoresPage = Page(guiRoot, "Highscores Page", mainPage);
		dfPanel profilesPage = Page(guiRoot, "Profiles Page", mainPage);

		back.transform.parent = guiRoot.transform;
		BuildPopup(guiRoot);

		MenuSystem menu = guiRoot.AddComponent<MenuSystem>();
		menu.mainMenu = mainPage;
		menu.levelMenu = levelPage;
		menu.highscoresMenu = highscoresPage;
		menu.ProfilesMenu = profilesPage;
		menu.currentMenu = mainPage;
		menu.BackButton = back;
		menu.switchSound = new AudioClip();
		Bind(back, "Click", menu, "ClickBackButton");
		Bind(dim.FadeOut, "TweenCompleted", menu, "FadeOutDone");
		Bind(dim.DimOut, "TweenCompleted", menu, "DimOffDone");

		BuildMainPage(menu, mainPage);
		BuildProfilePanel(menu, guiRoot);
		BuildProfilesPage(menu, profilesPage);
		BuildLevelPage(menu, levelPage);
		BuildHighscoresPage(highscoresPage);

		// A prefab: MenuSystem clones it at the camera as the game's music source.
		GameObject soundtrack = Host.Prefab("Soundtrack");
		AudioSource music = soundtrack.AddComponent<AudioSource>();
		music.clip = new AudioClip();
		music.loop = true;
		menu.Soundtrack = music;

		BuildServices();
	}

	/// <summary>
	/// The main camera (tag MainCamera) draws the GUI and the background sprite; the skyline below it
	/// has its own lower camera, and both switch off once the background has been grabbed.
	/// </summary>
	private static Camera BuildCameras() {
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0, 16, -10);
		Camera main = cameraObject.AddComponent<Camera>();
		main.orthographic = true;
		main.orthographicSize = 16;
		main.depth = 0;
		cameraObject.AddComponent<ScreenGrabber>();
		cameraObject.AddComponent<BackgroundGrabber>();

		GameObject skyline = new GameObject("Skyline");
		skyline.transform.position = new Vector3(0, 0, 20);
		GameObject lightning = new GameObject("Lightning");
		lightning.transform.parent = skyline.transform;
		lightning.transform.position = new Vector3(-8, 24, 30);
		lightning.AddComponent<MeshRenderer>().material = new Material();
		Lightning flash = lightning.AddComponent<Lightning>();
		flash.mfMinInterval = 2;
		flash.mfMaxInterval = 6;
		GameObject decoration = new GameObject("Decoration");
		decoration.transform.parent = skyline.transform;
		decoration.AddComponent<DecorationParticles>();
		GameObject smoke = new GameObject("Smoke");
		smoke.transform.parent = decoration.transform;
		smoke.transform.position = new Vector3(6, 4, 20);
		smoke.AddComponent<ParticleSystem>();

		GameObject skylineCameraObject = new GameObject("Skyline Camera");
		skylineCameraObject.transform.position = new Vector3(0, 16, -10);
		Camera skylineCamera = skylineCameraObject.AddComponent<Camera>();
		skylineCamera.orthographic = true;
		skylineCamera.orthographicSize = 16;
		skylineCamera.depth = -2;
		skylineCameraObject.AddComponent<CameraResizer>();

		GameObject background = new GameObject("Background");
		background.AddComponent<SpriteRenderer>();
		BackgroundManager backgroundManager = background.AddComponent<BackgroundManager>();
		backgroundManager.BackgroundObjects = new GameObject[] { skyline };
		return main;
	}

	/// <summary>
	/// A full-screen black sprite with its four opacity tweens. A fade from black and a dim-off end
	/// with the sprite hidden, so it no longer covers the menu.
	/// </summary>
	private static DimBack BuildDimBack(GameObject guiRoot) {
		dfSprite sprite = Control<dfSprite>(guiRoot, "DimBack", 0, 0, 1024, 768);
		// Hidden until MenuSystem's Start fades in from black; the back dim cloned from it stays hidden.
		sprite.Hide();
		DimBack dim = sprite.gameObject.AddComponent<DimBack>();
		dim.FadeIn = OpacityTween(sprite, "FadeIn", 1, 0, 0.5f);
		dim.FadeOut = OpacityTween(sprite, "FadeOut", 0, 1, 0.5f);
		dim.DimIn = OpacityTween(sprite, "DimIn", 0, 0.85f, 0.3f);
		dim.DimOut = OpacityTween(sprite, "DimOut", 0.85f, 0, 0.3f);
		Bind(dim.FadeIn, "TweenCompleted", dim, "Hide");
		Bind(dim.DimOut, "TweenCompleted", dim, "Hide");
		return dim;
	}

	private static dfTweenFloat OpacityTween(dfSprite sprite, string name, float from, float to, float length) {
		dfTweenFloat tween = sprite.gameObject.AddComponent<dfTweenFloat>();
		tween.TweenName = name;
		tween.Target = new dfComponentMemberInfo { Component = sprite, MemberName = "Opacity" };
		tween.StartValue = from;
		tween.EndValue = to;
		tween.Length = length;
		return tween;
	}

	/// <summary>
	/// Slides in on child pages and out (then hides) on root pages, through its TweenHandler.
	/// </summary>
	private static dfLabel BuildBackButton() {
		dfLabel back = new GameObject("Back").AddComponent<dfLabel>();
		back.Text = "Back";
		back.RelativePosition = new Vector3(20, 680, 0);
		back.Width = 160;
		back.Height = 60;
		back.Hide();
		MoveTween(back, "MoveIn", new Vector3(-200, 680, 0), new Vector3(20, 680, 0));
		dfTweenVector3 moveOut = MoveTween(back, "MoveOut", new Vector3(20, 680, 0), new Vector3(-200, 680, 0));
		Bind(moveOut, "TweenCompleted", back, "Hide");
		back.gameObject.AddComponent<TweenHandler>();
		return back;
	}

	private static dfTweenVector3 MoveTween(dfControl control, string name, Vector3 from, Vector3 to) {
		dfTweenVector3 tween = control.gameObject.AddComponent<dfTweenVector3>();
		tween.TweenName = name;
		tween.Target = new dfComponentMemberInfo { Component = control, MemberName = "RelativePosition" };
		tween.Function = dfEasingType.QuadEaseOut;
		tween.StartValue = from;
		tween.EndValue = to;
		tween.Length = 0.3f;
		return tween;
	}

	private static void BuildPopup(GameObject guiRoot) {
		dfPanel panel = Control<dfPanel>(guiRoot, "Popup", 212, 234, 600, 300);
		panel.Hide();
		PopupBox box = panel.gameObject.AddComponent<PopupBox>();
		box.Title = Label(panel, "Popup Title", "", 20, 20, 560, 50);
		box.Text = Label(panel, "Popup Text", "", 20, 80, 560, 120);
		Bind(Label(panel, "OK", "OK", 60, 220, 200, 60), "Click", box, "ClickOK");
		Bind(Label(panel, "Cancel", "Cancel", 340, 220, 200, 60), "Click", box, "ClickCancel");
	}

	/// <summary>
	/// The main page's items, each bound to its handler; the challenge item holds its active and
	/// locked versions, and the debug-build items are tagged DebugElement. Continue and Challenge
	/// start hidden; MenuSystem shows them for a profile in play.
	/// </summary>
	private static void BuildMainPage(MenuSystem menu, dfPanel page) {
		menu.miNewGame = Label(page, "New Game", "New Game", 362, 220, 300, 60);
		Bind(menu.miNewGame, "Click", menu, "StartNewGame");

		dfLabel continueItem = Label(page, "Continue", "Continue", 362, 290, 300, 60);
		MenuItemLevel continueLevel = continueItem.gameObject.AddComponent<MenuItemLevel>();
		continueLevel.ContinueLevel = true;
		Bind(continueItem, "Click", continueLevel, "Startlevel");
		continueItem.Hide();
		menu.miContinue = continueItem;

		Bind(Label(page, "Levels", "Levels", 362, 360, 300, 60), "Click", menu, "ShowLevelMenu");

		dfPanel challenge = Control<dfPanel>(page, "Challenge Item", 362, 430, 300, 60);
		challenge.Hide();
		menu.miChallenge = challenge;
		menu.miChallengeActive = Label(challenge, "Challenge", "Challenge", 0, 0, 300, 60);
		Bind(menu.miChallengeActive, "Click", menu, "StartChallenge");
		dfLabel locked = Label(challenge, "Challenge Locked", "Challenge", 0, 0, 300, 60);
		locked.IsInteractive = false;
		menu.miChallengeInactive = locked;
		menu.miChallengeInactiveDesc = Label(locked, "Challenge Lock", "", 0, 40, 300, 20);

		Bind(Label(page, "Highscores", "Highscores", 362, 500, 300, 60), "Click", menu, "ShowHighscores");

		menu.miQuit = Label(page, "Quit", "Quit", 362, 570, 300, 60);
		Bind(menu.miQuit, "Click", menu, "quitApplication");

		dfLabel reset = Label(page, "Reset Data", "Reset Data", 20, 20, 200, 40);
		reset.gameObject.tag = "DebugElement";
		Bind(reset, "Click", menu, "ResetData");
		dfLabel unlock = Label(page, "Unlock All", "Unlock All", 20, 70, 200, 40);
		unlock.gameObject.tag = "DebugElement";
		Bind(unlock, "Click", menu, "UnlockAll");
	}

	/// <summary>
	/// The current profile's name, money and stars, top right.
	/// </summary>
	private static void BuildProfilePanel(MenuSystem menu, GameObject guiRoot) {
		dfPanel panel = Control<dfPanel>(guiRoot, "Profile Panel", 704, 20, 300, 130);
		panel.Hide();
		menu.ProfilePanel = panel;
		menu.ProfileTitle = Label(panel, "Profile Name", "", 10, 10, 280, 40);
		menu.ProfileMoney = Label(panel, "Profile Money", "", 10, 50, 280, 35);
		menu.ProfileStars = Label(panel, "Profile Stars", "", 10, 85, 280, 35);
	}

	/// <summary>
	/// The profile list: one row per save slot, made from a row prefab; a row's click goes through
	/// its LabelClickable to MenuItemProfile.SwitchProfile.
	/// </summary>
	private static void BuildProfilesPage(MenuSystem menu, dfPanel page) {
		Label(page, "Profiles Title", "Profiles", 312, 60, 400, 60);
		dfScrollPanel list = Control<dfScrollPanel>(page, "Profile List", 162, 150, 700, 500);
		list.AutoLayout = true;

		GameObject row = Host.Prefab("Profile");
		dfLabel rowLabel = row.AddComponent<dfLabel>();
		rowLabel.Width = 700;
		rowLabel.Height = 100;
		MenuItemProfile item = row.AddComponent<MenuItemProfile>();
		item.Title = rowLabel;
		item.Stars = Label(rowLabel, "Profile Stars", "", 20, 55, 400, 35);
		item.Money = Label(rowLabel, "Profile Money", "", 440, 55, 240, 35);
		item.Stars.IsInteractive = false;
		item.Money.IsInteractive = false;
		LabelClickable clickable = row.AddComponent<LabelClickable>();
		Bind(clickable, "Click", item, "SwitchProfile");

		ProfileSelectScreen screen = page.gameObject.AddComponent<ProfileSelectScreen>();
		screen.ProfileItem = row;
		screen.ProfilesList = list;
		screen.MenuSystem = menu;
	}

	/// <summary>
	/// The level list: a scroll panel filled with LevelSelectTile rows (city headers, levels, spacers).
	/// </summary>
	private static void BuildLevelPage(MenuSystem menu, dfPanel page) {
		Label(page, "Levels Title", "Levels", 312, 30, 400, 60);
		dfScrollPanel list = Control<CustomScrollPanel>(page, "Level List", 212, 100, 600, 560);

		// The row template: rows are named "Level_<row>" (row 0 is the first city's header). The row
		// takes the click, through its LabelClickable, which the tile switches off for inactive levels.
		GameObject tileObject = Host.Prefab("Level");
		dfPanel tilePanel = tileObject.AddComponent<dfPanel>();
		tilePanel.Width = 600;
		tilePanel.Height = 60;
		LevelSelectTile tile = tileObject.AddComponent<LevelSelectTile>();
		tile.CityTitle = Label(tilePanel, "City", "", 0, 5, 600, 50);
		tile.Title = Label(tilePanel, "Title", "", 30, 5, 570, 50);
		tile.Title.IsInteractive = false;
		Bind(tileObject.AddComponent<LabelClickable>(), "Click", tile, "Startlevel");
		tile.ActiveTop = new Color32(255, 230, 120, 255);
		tile.ActiveBottom = new Color32(255, 160, 40, 255);
		tile.ActiveOutline = new Color32(60, 30, 0, 255);
		tile.ActiveShadow = new Color32(0, 0, 0, 160);
		tile.InactiveTop = new Color32(150, 150, 150, 255);
		tile.InactiveBottom = new Color32(100, 100, 100, 255);
		tile.InactiveOutline = new Color32(30, 30, 30, 255);
		tile.InactiveShadow = new Color32(0, 0, 0, 100);

		LevelSelectScreen screen = page.gameObject.AddComponent<LevelSelectScreen>();
		screen.LevelsList = list;
		screen.LevelTile = tilePanel;
		screen.MenuSystem = menu;
		screen.ContinueItem = menu.miContinue.GetComponent<MenuItemLevel>();
	}

	/// <summary>
	/// The campaign's top rows, made from a row prefab each time the page opens, or the error text.
	/// </summary>
	private static void BuildHighscoresPage(dfPanel page) {
		Label(page, "Highscores Title", "Highscores", 312, 30, 400, 60);
		HighscoresScreen screen = page.gameObject.AddComponent<HighscoresScreen>();
		screen.HighscoresList = Control<CustomScrollPanel>(page, "Highscore List", 212, 100, 600, 560);
		screen.HighscoresList.AutoLayout = true;
		screen.Message = Label(page, "Highscore Message", "", 212, 100, 600, 40);

		GameObject row = Host.Prefab("Highscore Row");
		dfPanel rowPanel = row.AddComponent<dfPanel>();
		rowPanel.Height = 40;
		HighscoreItem item = row.AddComponent<HighscoreItem>();
		item.Rank = Label(row, "Rank", "", 0, 0, 80, 40);
		item.Score = Label(row, "Score", "", 80, 0, 180, 40);
		item.Name = Label(row, "Player", "", 260, 0, 200, 40);
		item.Stars = Label(row, "Stars", "", 460, 0, 140, 40);
		screen.HighscoreItem = row;
	}

	/// <summary>
	/// Objects kept across scenes by their own scripts: server settings, ads, purchases, analytics.
	/// </summary>
	private static void BuildServices() {
		new GameObject("ServerSettings").AddComponent<ServerSettings>();

		GameObject ads = new GameObject("AdManager");
		ads.AddComponent<AdContainer>();
		ads.AddComponent<AdManager>();
		AdNetworkAdMob adMob = ads.AddComponent<AdNetworkAdMob>();
		adMob.Priority = 1;
		adMob.AndroidUnitID = "ca-app-pub-0000000000000000/0000000000";
		adMob.IosUnitID = "ca-app-pub-0000000000000000/0000000001";
		adMob.WpUnitID = "ca-app-pub-0000000000000000/0000000002";
		AdNetworkChartboost chartboost = ads.AddComponent<AdNetworkChartboost>();
		chartboost.Priority = 1;
		chartboost.AndroidAppID = "000000000000000000000000";
		chartboost.AndroidAppSignature = "0000000000000000000000000000000000000000";
		chartboost.IosAppID = "000000000000000000000001";
		chartboost.IosAppSignature = "0000000000000000000000000000000000000001";

		new GameObject("IAPManager").AddComponent<IAPManager>();
		new GameObject("GoogleAnalytics").AddComponent<GoogleAnalytics>();
	}

	private static dfPanel Page(GameObject guiRoot, string name, dfControl parentMenu) {
		dfPanel page = Control<dfPanel>(guiRoot, name, 0, 0, 1024, 768);
		page.gameObject.AddComponent<MenuScreen>().parentMenu = parentMenu;
		if (parentMenu != null) {
			page.Hide();
		}
		return page;
	}

	private static T Control<T>(Component parent, string name, float x, float y, float w, float h) where T : dfControl {
		return Control<T>(parent.gameObject, name, x, y, w, h);
	}

	private static T Control<T>(GameObject parent, string name, float x, float y, float w, float h) where T : dfControl {
		return SceneGui.Control<T>(parent.transform, name, x, y, w, h);
	}

	private static dfLabel Label(Component parent, string name, string text, float x, float y, float w, float h) {
		return Label(parent.gameObject, name, text, x, y, w, h);
	}

	private static dfLabel Label(GameObject parent, string name, string text, float x, float y, float w, float h) {
		dfLabel label = Control<dfLabel>(parent, name, x, y, w, h);
		label.Text = text;
		return label;
	}
}
