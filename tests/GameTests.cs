/*
 * Plays the game through xUnit facts, as a player would, and checks what the player would see.
 * Each test gets a fresh temporary folder through UNITYBRIDGE_DATA, so the saved-player store
 * starts empty. It then loads the main scene, runs one frame and renders the screen. The helpers
 * find objects by tag, or through Engine.find by name or text, and act through tap, type, key and
 * drag. Assertions read the rendered screen text, UI Text components and PersistanceManager's
 * records. Because the game's state is static, load is called again wherever a test needs a
 * restart.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps static state, as Unity scripts do, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What a player does in the game, played through the main scene as the host plays it, with the
/// players kept in a fresh data folder.
/// </summary>
public class GameTests {

	/// <summary>
	/// xUnit creates a new instance for every fact. The variable is set before load so that
	/// PersistanceHelper.init, reached while loading, reads this test's empty folder and not an
	/// earlier test's data.
	/// </summary>
	public GameTests() {
		Environment.SetEnvironmentVariable("UNITYBRIDGE_DATA", Directory.CreateTempSubdirectory().FullName);
		load();
	}

	/// <summary>
	/// Tests call this again after saving players, to check what a restarted game shows.
	/// </summary>
	private static void load() {
		Engine.load(MainScene.build);
		Engine.frame();
		Engine.screen();
	}

	/// <summary>
	/// Looked up each time rather than kept, because load builds new objects. FindGameObjectWithTag
	/// only returns objects that are active in the hierarchy.
	/// </summary>
	private static SceneMaster sceneMaster {
		get { return GameObject.FindGameObjectWithTag("SceneMaster").GetComponent<SceneMaster>(); }
	}

	private static PersistanceManager persistance {
		get { return sceneMaster.GetComponent<PersistanceManager>(); }
	}

	private static void tap(string nameOrText) {
		Engine.tap(Engine.find(nameOrText));
	}

	private static string text(string tag) {
		return GameObject.FindGameObjectWithTag(tag).GetComponent<Text>().text;
	}

	/// <summary>
	/// The new-player tile is instantiated, so its name carries the "(Clone)" suffix that
	/// Object.Instantiate adds.
	/// </summary>
	private static void newPlayer(string name) {
		tap("NewPlayer(Clone)");
		Engine.type(Engine.find("UserEditName"), name);
		tap("Start");
	}

	private static GameObject[] toys() {
		return GameObject.FindGameObjectsWithTag("Toy");
	}

	/// <summary>
	/// availGoodWords is indexed first by game mode, then by letter.
	/// </summary>
	private static bool fits(GameObject toy) {
		return sceneMaster.availGoodWords[sceneMaster.gameMode][sceneMaster.letter].Contains(toy.GetComponent<Toy>().toyName);
	}

	/// <summary>
	/// With right true, a fitting toy goes to GoodBox and any other toy to BadBox; false swaps the
	/// boxes. For example, a fitting toy with right false lands in BadBox.
	/// </summary>
	private static void drop(GameObject toy, bool right) {
		Engine.drag(toy, Engine.find(fits(toy) == right ? "GoodBox" : "BadBox"));
	}

	/// <summary>
	/// Three wrong drops use up the three lives that the other facts show as "3". Running three
	/// seconds then covers the delay before the menu comes back.
	/// </summary>
	private static void loseGame() {
		foreach (GameObject toy in toys().Take(3)) {
			drop(toy, false);
		}
		Engine.run(3);
	}

	[Fact]
	public void menuListsSavedPlayersAndTheNewTileWhileFewerThanThree() {
		newPlayer("Ala");
		Engine.key(KeyCode.Escape);
		newPlayer("Ola");
		Engine.key(KeyCode.Escape);
		load();
		string screen = Engine.screen();
		Assert.Contains("NewPlayer(Clone)", screen);
		Assert.Contains("Name: \"Ala\"", screen);
		Assert.Contains("Name: \"Ola\"", screen);
		Assert.Contains("Picture: image cat", screen);
		Assert.Contains("HighScore: \"0\"", screen);
		// A third saved player makes the new-player tile disappear.
		newPlayer("Ela");
		Engine.key(KeyCode.Escape);
		Assert.DoesNotContain("NewPlayer", Engine.screen());
	}

	[Fact]
	public void newPlayerIsSavedWithANewIdAndStartsTheGame() {
		tap("NewPlayer(Clone)");
		// A name of blanks is refused: the fail sound plays and nothing is stored.
		Engine.type(Engine.find("UserEditName"), "  ");
		tap("Start");
		Assert.Contains("sounds: click, fail", Engine.screen());
		Assert.Empty(persistance.getUsers());
		tap("LeftArrow");
		Assert.Contains("UserEditPicture: image fox", Engine.screen());
		tap("RightArrow");
		tap("RightArrow");
		// The semicolon is dropped from the name, because a user record is stored as
		// semicolon-separated fields, as in the init string near the end.
		Engine.type(Engine.find("UserEditName"), "Al;a");
		tap("Start");
		UserBean user = persistance.getUsers().Single();
		Assert.Equal(new[] { "1", "Ala", "1" }, new[] { user.id, user.name, user.picture });
		Assert.Contains("IntroBoard", Engine.screen());
	}

	[Fact]
	public void editOverwritesTheRecordAndKeepsStatistics() {
		newPlayer("Ala");
		tap("MessageGameIntro");
		// Losing one game first gives the player a statistic that the edit must keep.
		loseGame();
		tap("Edit");
		tap("RightArrow");
		Engine.type(Engine.find("UserEditName"), "Ola");
		tap("Start");
		UserBean user = persistance.getUsers().Single();
		Assert.Equal(new[] { "1", "Ola", "1" }, new[] { user.id, user.name, user.picture });
		Assert.Equal(1, user.games);
		Assert.Contains("IntroBoard", Engine.screen());
	}

	[Fact]
	public void deleteAsksWithTheNameAndYesRemovesThePlayer() {
		newPlayer("Ala");
		Engine.key(KeyCode.Escape);
		tap("Delete");
		// The question is message 3, with the player placeholder replaced by the name.
		Assert.Equal(Constants.MSGS[3].Replace(Constants.MSGS_REPLACE_PLAYER, "Ala"), Engine.find("Question").GetComponent<Text>().text);
		tap("No");
		Assert.Contains("Name: \"Ala\"", Engine.screen());
		tap("Delete");
		tap("Yes");
		Assert.Empty(persistance.getUsers());
		Assert.DoesNotContain("Ala", Engine.screen());
	}

	[Fact]
	public void pickingAPlayerStartsAGameBehindTheIntroBoard() {
		newPlayer("Ala");
		Engine.key(KeyCode.Escape);
		tap("Ala");
		// Game modes 0, 1 and 2 mark the letter at the start, middle or end. For example, mode 1
		// with letter "u" shows "_U_".
		string[] patterns = { "{0}_", "_{0}_", "_{0}" };
		Assert.Equal(string.Format(patterns[sceneMaster.gameMode], sceneMaster.letter.ToUpper()), text("ModeAndLetter"));
		Assert.Contains("IntroBoard: image " + new[] { "intro_start", "intro_middle", "intro_end" }[sceneMaster.gameMode], Engine.screen());
		Assert.Equal(8, toys().Length);
		Assert.Equal(new[] { "0", "3", "90" }, new[] { text("ScoreText"), text("LifeText"), text("TimerText") });
		// While the intro board is up, a drop neither scores nor changes the timer. Only after the
		// board is tapped does the timer count down, reaching 89 after one second.
		drop(toys()[0], true);
		Engine.run(2);
		Assert.Equal(new[] { "0", "90" }, new[] { text("ScoreText"), text("TimerText") });
		tap("MessageGameIntro");
		Engine.run(1);
		Assert.Equal("89", text("TimerText"));
	}

	[Fact]
	public void touchingAToySpeaksItsWord() {
		newPlayer("Ala");
		tap("MessageGameIntro");
		Engine.screen();
		// Dragging a toy onto itself counts as touching it, which plays the toy's word.
		Engine.drag(toys()[0], toys()[0]);
		Assert.Contains("sounds: " + TTSManager.sanitizeText(toys()[0].GetComponent<Toy>().toyName), Engine.screen());
	}

	[Fact]
	public void droppingRightScoresAndWrongCostsALife() {
		newPlayer("Ala");
		tap("MessageGameIntro");
		GameObject right = toys()[0];
		drop(right, true);
		Engine.frame();
		// The timer reads 92: 90 plus the two seconds that a right toy adds.
		Assert.Equal(new[] { "1", "3", "92" }, new[] { text("ScoreText"), text("LifeText"), text("TimerText") });
		Assert.Equal(right.GetComponent<Toy>().toyName, sceneMaster.messageToyName.GetComponentInChildren<Text>().text);
		Engine.run(0.2);
		Assert.False(right.activeSelf);
		GameObject wrong = toys()[0];
		Vector3 home = wrong.transform.position;
		drop(wrong, false);
		// A wrong drop moves the camera off zero. Two seconds later both the camera and the toy
		// are back where they started.
		Assert.NotEqual(0, Camera.main.transform.position.x);
		drop(toys()[1], false);
		Assert.Equal(new[] { "0", "1" }, new[] { text("ScoreText"), text("LifeText") });
		Engine.run(2);
		Assert.Equal(home.x, wrong.transform.position.x);
		Assert.Equal(0, Camera.main.transform.position.x);
	}

	[Fact]
	public void roundEndsWhenAllToysAreInAndAPerfectRoundEarnsTheBonus() {
		newPlayer("Ala");
		tap("MessageGameIntro");
		// One wrong drop first keeps the round from being perfect. The 8 right drops that follow
		// give a score of 8, and a new round of 8 toys is dealt after one second.
		drop(toys()[0], false);
		foreach (GameObject toy in toys()) {
			drop(toy, true);
		}
		Assert.Equal("8", text("ScoreText"));
		Engine.run(0.9);
		Assert.False(Engine.find("IntroBoard"));
		Engine.run(0.1);
		Assert.True(Engine.find("IntroBoard"));
		Assert.Equal(8, toys().Length);

		Engine.key(KeyCode.Escape);
		tap("Ala");
		tap("MessageGameIntro");
		Engine.screen();
		foreach (GameObject toy in toys()) {
			drop(toy, true);
		}
		Engine.frame();
		// 90 s, 2 s ticked off while dropping, 2 s for each toy and 5 s for the perfect round.
		Assert.Equal(new[] { "13", "109" }, new[] { text("ScoreText"), text("TimerText") });
		string screen = Engine.screen();
		Assert.Contains("MessagePerfect play", screen);
		Assert.Contains("perfect", screen);
		// A perfect round waits 2.9 seconds before the next intro board, against 1 second for an
		// ordinary round.
		Engine.run(2.8);
		Assert.False(Engine.find("IntroBoard"));
		Engine.run(0.1);
		Assert.True(Engine.find("IntroBoard"));
	}

	[Fact]
	public void gameOverAtNoLivesSavesTheStatistics() {
		newPlayer("Ala");
		tap("MessageGameIntro");
		GameObject[] all = toys();
		foreach (GameObject toy in all.Take(4)) {
			drop(toy, true);
		}
		foreach (GameObject toy in all.Skip(4).Take(3)) {
			drop(toy, false);
		}
		Assert.Equal(Constants.MSGS[9], text("UITextGameOver"));
		// Four right drops and three wrong ones end at a score of 1, while wordsCorrect counts all
		// four right drops.
		Assert.Equal("1", text("GameOverScore"));
		Engine.run(2.9);
		Assert.DoesNotContain("HighScore", Engine.screen());
		Engine.run(0.1);
		Assert.Contains("HighScore: \"1\"", Engine.screen());
		UserBean user = persistance.getUsers().Single();
		Assert.Equal(new[] { 1, 1, 1, 4 }, new[] { user.games, user.totalPoints, user.highScore, user.wordsCorrect });
	}

	[Fact]
	public void timeOutEndsTheGameAfterTheLastSecondsTick() {
		newPlayer("Ala");
		tap("MessageGameIntro");
		Engine.screen();
		// No tick sounds in the first 84 seconds; the tick starts in the following second. After
		// five more seconds the time-out message (message 10) shows, and three seconds later the
		// menu returns.
		Engine.run(84);
		Assert.DoesNotContain("tick", Engine.screen());
		Engine.run(1);
		Assert.Contains("sounds: tick", Engine.screen());
		Engine.run(5);
		Assert.Equal(Constants.MSGS[10], text("UITextGameOver"));
		Engine.run(3);
		Assert.Equal(1, persistance.getUsers().Single().games);
		Assert.Contains("NewPlayer", Engine.screen());
	}

	[Fact]
	public void backKeyLeavesTheGameThenQuitsWithTheAnalyticsSession() {
		// The plug-ins write to standard error. The finally block restores the real stream so that
		// later tests are not captured.
		StringWriter log = new StringWriter();
		TextWriter stderr = Console.Error;
		Console.SetError(log);
		try {
			newPlayer("Ala");
			Engine.key(KeyCode.Escape);
			Assert.Empty(toys());
			Assert.Contains("NewPlayer", Engine.screen());
			Assert.False(Engine.quit);
			// The first Escape only leaves the game. The second, from the menu, quits the game and
			// stops the analytics session.
			Engine.key(KeyCode.Escape);
			Assert.True(Engine.quit);
			Assert.Contains("session stopped", log.ToString());
		} finally {
			Console.SetError(stderr);
		}
	}

	[Fact]
	public void languagePanelSwitchesWordsMessagesAndClipsAndDefaultsToTheMachines() {
		Engine.screen();
		tap("EN");
		Assert.Contains("sounds: language", Engine.screen());
		Assert.Equal(Constants.TOY_WORDS_EN, Constants.TOY_WORDS);
		newPlayer("Ala");
		tap("MessageGameIntro");
		Engine.screen();
		Engine.drag(toys()[0], toys()[0]);
		Assert.Contains(toys()[0].GetComponent<Toy>().toyName, Constants.TOY_WORDS_EN);
		Assert.Contains("sounds: " + toys()[0].GetComponent<Toy>().toyName, Engine.screen());
		Engine.key(KeyCode.Escape);
		tap("PL");
		Assert.Equal(Constants.MSGS_PL, Constants.MSGS);

		// The default language follows the machine's UI culture: English for en-US, Polish for
		// de-DE. The original culture is restored in finally.
		CultureInfo culture = CultureInfo.CurrentUICulture;
		try {
			CultureInfo.CurrentUICulture = new CultureInfo("en-US");
			load();
			Assert.Equal(Constants.TOY_WORDS_EN, Constants.TOY_WORDS);
			Assert.Equal(LanguageManager.LANG_EN, LanguageManager.DEFAULT_LANG);
			CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
			load();
			Assert.Equal(Constants.TOY_WORDS_PL, Constants.TOY_WORDS);
			Assert.DoesNotContain("language", Engine.screen());
		} finally {
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void bannerAnalyticsAndErrorsGoThroughThePlugIns() {
		StringWriter log = new StringWriter();
		TextWriter stderr = Console.Error;
		Console.SetError(log);
		try {
			newPlayer("Ala");
			Assert.Contains("Ads: banner shown", log.ToString());
			Assert.Contains("Analytics: screen User Creation - START GAME", log.ToString());
			Engine.key(KeyCode.Escape);
			// This takes the log after the last "shown" and before any "GET", which must end with
			// the banner being hidden. So leaving the game hides the banner after it was shown.
			Assert.EndsWith("Ads: banner hidden", log.ToString().Split("shown").Last().Split("GET")[0].Trim());
			Utils.error("broken");
			Assert.Contains("Recorded exception: broken", log.ToString());
		} finally {
			Console.SetError(stderr);
		}
	}

	[Fact]
	public void toysJiggleNowAndThen() {
		newPlayer("Ala");
		Engine.screen();
		// Forty-five seconds is enough for every dealt toy to show a jiggle on screen.
		Engine.run(45);
		string screen = Engine.screen();
		foreach (GameObject toy in toys()) {
			Assert.Contains(toy.name + " jiggle", screen);
		}
	}

	// The rules the game rests on.

	[Fact]
	public void boxesTakeTheWordsThatFitTheModeAndLetter() {
		newPlayer("Ala");
		tap("MessageGameIntro");
		// Word, mode, letter, into the good box, whether that is right; the middle leaves out the
		// first and last letter.
		var cases = new[] {
			("auto", 0, "a", true, true), ("auto", 0, "o", false, true), ("auto", 1, "u", true, true),
			("auto", 1, "a", false, true), ("auto", 2, "o", true, true), ("auto", 2, "a", true, false),
			("auto", 0, "a", false, false)
		};
		GameObject[] all = toys();
		for (int i = 0; i < cases.Length; i++) {
			var (word, mode, letter, good, right) = cases[i];
			// Every box's mode and letter is set directly, so each drop is judged on the case's
			// word. A right drop leaves the lives unchanged. For example, ("auto", 2, "a", true,
			// false) costs a life because "auto" ends in "o".
			foreach (GameObject box in GameObject.FindGameObjectsWithTag("ToyBox")) {
				box.GetComponent<ToyBox>().gameMode = mode;
				box.GetComponent<ToyBox>().letter = letter;
			}
			all[i].GetComponent<Toy>().toyName = word;
			int life = sceneMaster.getLife();
			Engine.drag(all[i], Engine.find(good ? "GoodBox" : "BadBox"));
			Assert.True(right == (sceneMaster.getLife() == life), word + " " + mode + " " + letter);
		}
	}

	[Fact]
	public void timeBonusShrinksFrom50And100Points() {
		newPlayer("Ala");
		tap("MessageGameIntro");
		MainMenuManager menu = GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>();
		// The timer is stopped so that the bonus is the only change to it. The private points
		// field is set by reflection. Starting at 48 a right drop adds 2 seconds, at 49 and 98 it
		// adds 1, and at 99 it adds nothing.
		menu.timer.stopTimer();
		FieldInfo points = typeof(SceneMaster).GetField("points", BindingFlags.NonPublic | BindingFlags.Instance);
		int[] startingPoints = { 48, 49, 98, 99 };
		int[] bonus = { 2, 1, 1, 0 };
		for (int i = 0; i < 4; i++) {
			points.SetValue(sceneMaster, startingPoints[i]);
			int before = int.Parse(text("TimerText"));
			drop(toys()[0], true);
			Engine.run(0.3);
			Assert.Equal(before + bonus[i], int.Parse(text("TimerText")));
		}
	}

	[Fact]
	public void persistanceGivesNewIdsDeletesAndKeepsTheNewerStatistics() {
		PersistanceManager pm = persistance;
		Assert.Equal("1", pm.getNewUserID());
		// The new id is one above the largest stored id, with "x" not counted, so "3;x;1" gives
		// "4".
		pm.setValue(PersistanceManager.KEY_USER_IDS, "3;x;1");
		Assert.Equal("4", pm.getNewUserID());
		pm.setValue(PersistanceManager.KEY_USER_IDS, string.Empty);
		UserBean played = new UserBean();
		played.init("1;Ala;2;7;9;3;" + new DateTime(2026, 5, 4, 3, 2, 1) + ";5");
		pm.storeUser(played);
		Assert.Equal(played.ToString(), pm.getUserWithId("1").ToString());
		UserBean edited = new UserBean { id = "1", name = "Ola", picture = "0" };
		// An edit that carries only an id, name and picture keeps the stored statistics and
		// replaces the name and picture.
		pm.storeUser(edited);
		Assert.Equal("1;Ola;2;7;9;0;" + new DateTime(2026, 5, 4, 3, 2, 1) + ";5", pm.getUserWithId("1").ToString());
		pm.storeUser(new UserBean { id = "2", name = "Ela", picture = "1" });
		pm.deleteUser("1");
		Assert.Equal("2", pm.getUsers().Single().id);
		// Deleting a user also empties that user's data key; get returns an empty string for a
		// missing key.
		Assert.Equal(string.Empty, pm.getValue(PersistanceManager.KEY_USER_DATA + "1"));
	}
}
