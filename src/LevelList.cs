/// <summary>
/// Builds the game's level catalogue from hard-coded data. GenerateLevels runs three builders in
/// turn, Easy, Medium and then Hard, each creating its own new City and Level objects, so no
/// instance is shared between difficulties. Each builder makes eight cities, five levels apiece
/// except the last city with three, and gives each city one of the static description strings. It
/// then hands the cities to Levels.AddCities in campaign order under its difficulty.
/// GenerateChallenge instead builds a single level that is kept outside that catalogue.
/// </summary>
public class LevelList {
	public LevelList() {
	}

	/// <summary>
	/// Story lines shared by all three difficulties; each city gets the one for its place in the
	/// campaign.
	/// </summary>
	private static string c0_Wake_FB =		"The massive rocket ambush on the Wake Island Secret Military Base was thwarted!";
	private static string c1_NewYork_FB =	"Stalin's giant fleet of Zeppeliners was defeated and the dictator's true identity revealed!";
	private static string c2_Rio_FB =		"The citizens of Rio was saved from slavery of the Robot Communist Empire!";
	private static string c3_London_FB =	"London was saved in the final moment of Stalin's mad giga-nuke suicide attack!";
	private static string c4_Dubai_FB =		"Dubai was defended from the massive bombardments and Stalin's forces were denied the city's oil fields!";
	private static string c5_Moscow_FB =	"Through intense warfare the nuclear arsenal of former Soviet was kept out of Stalin's hands!";
	private static string c7_Tokyo_FB =		"The hydrogen bomb in the center of Tokyo was dismantled at the last minute, saving the city!";
	private static string c9_Wake_FB =		"Robot Stalin suffered the final defeat and his plan for world domination came to nothing! The world was saved!";

	public static Levels GenerateLevels() {
		var levels = new Levels();

		// Easy, Medium and then Hard is the order in which the difficulties are added to the same
		// Levels object.
		GenerateEasy(levels);
		GenerateMedium(levels);
		GenerateInsane(levels);

		return levels;
	}


	public static Level GenerateChallenge() {
		// Order 0 together with the Challenge type makes its PrintAnalytics return "Level
		// Challenge".
		var level = new Level(0, "Challenge");
		level.HighScoreType = HighScoreType.Challenge;

		// A one-level city is built only to give the level a City, which Level members such as
		// HasMoneyBlimp and MoneyPerStar read; the returned level is not added to any Levels.
		City city = new City("New York", 0, "Endless");
		city.AddLevels(level);
		return level;
	}

	private static void GenerateEasy(Levels levels) {
		var wakeIsland = new City("Wake Island", 0, "Level0");
		// Only this first Easy city gets its own reload and life modifiers, e.g. Ambush at 0.8 and
		// 1.5; every other level here keeps 1 and 1.
		wakeIsland.AddLevels(
			new Level(0, "Ambush", 0.8f, 1.5f),
			new Level(1, "Regroup", 0.9f, 1.5f),
			new Level(2, "Defense", 0.9f, 1f),
			new Level(3, "Fallback", 1f, 1f),
			new Level(4, "Confrontation")
		);

		var newYork = new City("New York", 1, "Level1");
		newYork.AddLevels(
			new Level(0, "Brooklyn"),
			new Level(1, "Queens"),
			new Level(2, "Central"),
			new Level(3, "Wall St"),
			new Level(4, "Liberty")
		);

		var rio = new City("Rio", 2, "Level1A");
		rio.AddLevels(
			new Level(0, "Santa Teresa"),
			new Level(1, "Flamengo"),
			new Level(2, "Leblon"),
			new Level(3, "Copacabana"),
			new Level(4, "Downtown")
		);

		var london = new City("London", 3, "Level2");
		london.AddLevels(
			new Level(0, "East End"),
			new Level(1, "West End"),
			new Level(2, "South Bank"),
			new Level(3, "The City"),
			new Level(4, "Westminster")
		);

		var dubai = new City("Dubai", 4, "Level2A");
		dubai.AddLevels(
			new Level(0, "Bur Dubai"),
			new Level(1, "Deira"),
			new Level(2, "Jumeirah"),
			new Level(3, "Sheikh Zayed Rd"),
			new Level(4, "Palm Island")
		);

		var moscow = new City("Moscow", 5, "Level3");
		moscow.AddLevels(
			new Level(0, "Arbat"),
			new Level(1, "Pushkin"),
			new Level(2, "Petrovka"),
			new Level(3, "Red Square"),
			new Level(4, "Kremlin")
		);

		var tokyo = new City("Tokyo", 6, "Level4");
		tokyo.AddLevels(
			new Level(0, "Chiba"),
			new Level(1, "Akiba"),
			new Level(2, "Shinjuku"),
			new Level(3, "Roppongi"),
			new Level(4, "Ginza")
		);

		// The final city has three levels, so its last level has Order 2.
		var wakeIsland2 = new City("Wake Island", 7, "Level6");
		wakeIsland2.AddLevels(
			new Level(0, "Landing"),
			new Level(1, "Siege"),
			new Level(2, "Showdown")
		);

		// Descriptions are set after the cities are built and before they are passed to Levels.
		wakeIsland.DescriptionFB	= c0_Wake_FB;
		newYork.DescriptionFB		= c1_NewYork_FB;
		rio.DescriptionFB			= c2_Rio_FB;
		london.DescriptionFB		= c3_London_FB;
		dubai.DescriptionFB			= c4_Dubai_FB;
		moscow.DescriptionFB		= c5_Moscow_FB;
		tokyo.DescriptionFB			= c7_Tokyo_FB;
		wakeIsland2.DescriptionFB	= c9_Wake_FB;

		// The argument order matches the cities' numbering from 0 to 7.
		levels.AddCities(
				Difficulty.Easy, 
				wakeIsland, 
				newYork, 
				rio, 
				london, 
				dubai, 
				moscow, 
				tokyo, 
				wakeIsland2);
	}

	/// <summary>
	/// Same cities and level names as Easy, but every level in the first city uses the default
	/// modifiers.
	/// </summary>
	private static void GenerateMedium(Levels levels) {
		var wakeIsland = new City("Wake Island", 0, "Level0");
		wakeIsland.AddLevels(
			new Level(0, "Ambush"),
			new Level(1, "Regroup"),
			new Level(2, "Defense"),
			new Level(3, "Fallback"),
			new Level(4, "Confrontation")
		);

		var newYork = new City("New York", 1, "Level1");
		newYork.AddLevels(
			new Level(0, "Brooklyn"),
			new Level(1, "Queens"),
			new Level(2, "Central"),
			new Level(3, "Wall St"),
			new Level(4, "Liberty")
		);

		var rio = new City("Rio", 2, "Level1A");
		rio.AddLevels(
			new Level(0, "Santa Teresa"),
			new Level(1, "Flamengo"),
			new Level(2, "Leblon"),
			new Level(3, "Copacabana"),
			new Level(4, "Downtown")
		);

		var london = new City("London", 3, "Level2");
		london.AddLevels(
			new Level(0, "East End"),
			new Level(1, "West End"),
			new Level(2, "South Bank"),
			new Level(3, "The City"),
			new Level(4, "Westminster")
		);

		var dubai = new City("Dubai", 4, "Level2A");
		dubai.AddLevels(
			new Level(0, "Bur Dubai"),
			new Level(1, "Deira"),
			new Level(2, "Jumeirah"),
			new Level(3, "Sheikh Zayed Rd"),
			new Level(4, "Palm Island")
		);

		var moscow = new City("Moscow", 5, "Level3");
		moscow.AddLevels(
			new Level(0, "Arbat"),
			new Level(1, "Pushkin"),
			new Level(2, "Petrovka"),
			new Level(3, "Red Square"),
			new Level(4, "Kremlin")
		);

		var tokyo = new City("Tokyo", 6, "Level4");
		tokyo.AddLevels(
			new Level(0, "Chiba"),
			new Level(1, "Akiba"),
			new Level(2, "Shinjuku"),
			new Level(3, "Roppongi"),
			new Level(4, "Ginza")
		);

		var wakeIsland2 = new City("Wake Island", 7, "Level6");
		// Showdown uses the StarMoney constructor, so each of its stars pays a flat 500 instead of
		// the city formula.
		wakeIsland2.AddLevels(
			new Level(0, "Landing"),
			new Level(1, "Siege"),
			new Level(2, "Showdown", 500)
		);

		wakeIsland.DescriptionFB	= c0_Wake_FB;
		newYork.DescriptionFB		= c1_NewYork_FB;
		rio.DescriptionFB			= c2_Rio_FB;
		london.DescriptionFB		= c3_London_FB;
		dubai.DescriptionFB			= c4_Dubai_FB;
		moscow.DescriptionFB		= c5_Moscow_FB;
		tokyo.DescriptionFB			= c7_Tokyo_FB;
		wakeIsland2.DescriptionFB	= c9_Wake_FB;
		
		
		// Registered under Difficulty.Medium; Level.MoneyPerStar and HasMoneyBlimp both branch on
		// a level's Difficulty value.
		levels.AddCities(
			Difficulty.Medium, 
			wakeIsland, 
			newYork, 
			rio, 
			london, 
			dubai, 
			moscow, 
			tokyo, 
			wakeIsland2);
	}

	/// <summary>
	/// The Insane builder produces Difficulty.Hard content in the same layout as Medium, including
	/// the 500-per-star Showdown.
	/// </summary>
	private static void GenerateInsane(Levels levels) {
		var wakeIsland = new City("Wake Island", 0, "Level0");
		wakeIsland.AddLevels(
			new Level(0, "Ambush"),
			new Level(1, "Regroup"),
			new Level(2, "Defense"),
			new Level(3, "Fallback"),
			new Level(4, "Confrontation")
		);

		var newYork = new City("New York", 1, "Level1");
		newYork.AddLevels(
			new Level(0, "Brooklyn"),
			new Level(1, "Queens"),
			new Level(2, "Central"),
			new Level(3, "Wall St"),
			new Level(4, "Liberty")
		);

		var rio = new City("Rio", 2, "Level1A");
		rio.AddLevels(
			new Level(0, "Santa Teresa"),
			new Level(1, "Flamengo"),
			new Level(2, "Leblon"),
			new Level(3, "Copacabana"),
			new Level(4, "Downtown")
		);

		var london = new City("London", 3, "Level2");
		london.AddLevels(
			new Level(0, "East End"),
			new Level(1, "West End"),
			new Level(2, "South Bank"),
			new Level(3, "The City"),
			new Level(4, "Westminster")
		);

		var dubai = new City("Dubai", 4, "Level2A");
		dubai.AddLevels(
			new Level(0, "Bur Dubai"),
			new Level(1, "Deira"),
			new Level(2, "Jumeirah"),
			new Level(3, "Sheikh Zayed Rd"),
			new Level(4, "Palm Island")
		);

		var moscow = new City("Moscow", 5, "Level3");
		moscow.AddLevels(
			new Level(0, "Arbat"),
			new Level(1, "Pushkin"),
			new Level(2, "Petrovka"),
			new Level(3, "Red Square"),
			new Level(4, "Kremlin")
		);

		var tokyo = new City("Tokyo", 6, "Level4");
		tokyo.AddLevels(
			new Level(0, "Chiba"),
			new Level(1, "Akiba"),
			new Level(2, "Shinjuku"),
			new Level(3, "Roppongi"),
			new Level(4, "Ginza")
		);

		var wakeIsland2 = new City("Wake Island", 7, "Level6");
		wakeIsland2.AddLevels(
			new Level(0, "Landing"),
			new Level(1, "Siege"),
			new Level(2, "Showdown", 500)
		);

		wakeIsland.DescriptionFB	= c0_Wake_FB;
		newYork.DescriptionFB		= c1_NewYork_FB;
		rio.DescriptionFB			= c2_Rio_FB;
		london.DescriptionFB		= c3_London_FB;
		dubai.DescriptionFB			= c4_Dubai_FB;
		moscow.DescriptionFB		= c5_Moscow_FB;
		tokyo.DescriptionFB			= c7_Tokyo_FB;
		wakeIsland2.DescriptionFB	= c9_Wake_FB;
		
		
		levels.AddCities(
				Difficulty.Hard, 
				wakeIsland, 
				newYork, 
				rio, 
				london, 
				dubai, 
				moscow, 
				tokyo, 
				wakeIsland2);
	}
}
