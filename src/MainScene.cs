using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The main scene, built in code as the editor would have saved it: the objects, tags, components
/// and field links that the scripts look up, and the buttons wired to their handlers. Sprites and
/// clips are blank placeholders with names.
/// </summary>
public static class MainScene {

	/// <summary>
	/// Eight toys stand on the shelf, and the tests always find eight in a started game; their x
	/// runs from -7 to 7 in steps of 2.
	/// </summary>
	private const int TOYS_ON_SCENE = 8;

	public static void build() {
		// Tests and scripts look this object up by its "SceneMaster" tag, so the tag must stay.
		GameObject sceneMasterGo = make("SceneMaster", "SceneMaster", null);
		SceneMaster sceneMaster = sceneMasterGo.AddComponent<SceneMaster>();
		SoundManager soundManager = sceneMasterGo.AddComponent<SoundManager>();
		sceneMasterGo.AddComponent<AudioSource>();
		// Only the names matter: the tests read clips back by name, such as "fail", "tick" and
		// "perfect" in the sounds list.
		soundManager.audioFailToyDrop = asset<AudioClip>("fail");
		soundManager.audioSuccessToyDrop = asset<AudioClip>("success");
		soundManager.audioEndRound = asset<AudioClip>("endRound");
		soundManager.audioGameOver = asset<AudioClip>("gameOver");
		soundManager.audioStartTheGame = asset<AudioClip>("startGame");
		soundManager.audioLevelPerfect = asset<AudioClip>("perfect");
		soundManager.audioButtonPressed = asset<AudioClip>("click");
		soundManager.audioLaugh1 = asset<AudioClip>("laugh1");
		soundManager.audioLaugh2 = asset<AudioClip>("laugh2");
		soundManager.clockTickLastSeconds = asset<AudioClip>("tick");
		sceneMasterGo.AddComponent<AdMobManager>();
		sceneMasterGo.AddComponent<PersistanceManager>();
		sceneMasterGo.AddComponent<Utils>();
		sceneMasterGo.AddComponent<TTSManager>();
		Constants constants = sceneMasterGo.AddComponent<Constants>();
		// A toy's picture is named by its word in both languages.
		constants.toySprites = new Sprite[Constants.TOY_WORDS_EN.Length];
		// The length comes from TOY_WORDS_EN, but TOY_WORDS_PL is indexed too, so it must be at
		// least as long and in the same order.
		for (int i = 0; i < constants.toySprites.Length; i++) {
			constants.toySprites[i] = asset<Sprite>(Constants.TOY_WORDS_PL[i] + "/" + Constants.TOY_WORDS_EN[i]);
		}
		// The boards are ordered by game mode: 0 is the first letter, 1 the middle and 2 the last,
		// and each mode shows its board.
		constants.introductionBoards = new Sprite[] { asset<Sprite>("intro_start"), asset<Sprite>("intro_middle"), asset<Sprite>("intro_end") };
		sceneMasterGo.AddComponent<TouchManagerScript>();

		// One analytics component is shared, handed below to both the menu and the user panel.
		GoogleAnalyticsV3 googleAnalytics = make("GoogleAnalytics", null, null).AddComponent<GoogleAnalyticsV3>();
		make("EventSystem", "EventSystem", null).AddComponent<EventSystem>();
		GameObject cameraGo = make("MainCamera", "MainCamera", null);
		cameraGo.AddComponent<Camera>();
		cameraGo.AddComponent<CameraShaker>();

		GameObject languageGo = panel("LanguagePanel");
		LanguageManager languageManager = languageGo.AddComponent<LanguageManager>();
		button("PL", languageGo, () => languageManager.setLanguage(LanguageManager.LANG_PL));
		button("EN", languageGo, () => languageManager.setLanguage(LanguageManager.LANG_EN));

		GameObject menuGo = panel("MainMenuPanel");
		// Tests reach the menu manager through this tag.
		menuGo.tag = "MainMenuPanel";
		MainMenuManager menu = menuGo.AddComponent<MainMenuManager>();
		menu.existingUsersPanel = make("PlayersList", null, menuGo);
		menu.languagePanel = languageGo;
		menu.googleAnalytics = googleAnalytics;
		menu.soundManager = soundManager;

		menu.editUserPanel = panel("EditUserPanel");
		UserPanelManager userPanel = menu.editUserPanel.AddComponent<UserPanelManager>();
		// A player's picture is saved as an index into this array, so the order is part of the
		// saved data. From cat, LeftArrow wraps to fox, and two RightArrows from fox land on dog,
		// which is saved as "1".
		userPanel.availPictures = new Sprite[] { asset<Sprite>("cat"), asset<Sprite>("dog"), asset<Sprite>("owl"), asset<Sprite>("fox") };
		userPanel.googleAnalytics = googleAnalytics;
		image(make("UserEditPicture", "UserEditPicture", menu.editUserPanel), null);
		make("UserEditName", "UserEditName", menu.editUserPanel).AddComponent<InputField>();
		button("LeftArrow", menu.editUserPanel, userPanel.leftArrowPress);
		button("RightArrow", menu.editUserPanel, userPanel.rightArrowPress);
		button("Start", menu.editUserPanel, userPanel.startPress);

		menu.areYouSurePanel = make("AreYouSurePanel", null, null);
		text("Question", null, menu.areYouSurePanel);
		button("Yes", menu.areYouSurePanel, menu.areYouSureDeleteYes);
		// No cancels by showing the menu again.
		button("No", menu.areYouSurePanel, menu.showMenu);

		menu.lifePanel = panel("LifePanel");
		image(make("LifeImage", "LifeImage", menu.lifePanel), "heart").gameObject.AddComponent<Animator>();
		text("LifeText", "LifeText", menu.lifePanel).gameObject.AddComponent<LifeTextManager>();
		menu.userInGamePicture = make("UserInGamePicture", null, menu.lifePanel);
		image(make("Picture", null, menu.userInGamePicture), null);
		menu.scorePanel = panel("ScorePanel");
		image(make("ScoreImage", "ScoreImage", menu.scorePanel), "star").gameObject.AddComponent<Animator>();
		text("ScoreText", "ScoreText", menu.scorePanel).gameObject.AddComponent<ScoreTextManager>();
		menu.modeAndLetterPanel = panel("ModeAndLetterPanel");
		text("ModeAndLetter", "ModeAndLetter", menu.modeAndLetterPanel).gameObject.AddComponent<ModeAndLetter>();
		menu.timerPanel = panel("TimerPanel");
		menu.timer = menu.timerPanel.AddComponent<Timer>();
		text("TimerText", "TimerText", menu.timerPanel);

		// Tapping the intro board starts the round.
		menu.messageGameIntro = button("MessageGameIntro", null, menu.hideMessageGameIntro).gameObject;
		image(make("IntroBoard", null, menu.messageGameIntro), null);
		menu.messagePerfect = panel("MessagePerfect");
		// The toy name panel belongs to SceneMaster, not the menu, and ToyName is its only Text.
		sceneMaster.messageToyName = panel("MessageToyName");
		text("ToyName", null, sceneMaster.messageToyName);
		menu.gameOverPanel = panel("GameOverPanel");
		text("UITextGameOver", "UITextGameOver", menu.gameOverPanel);
		text("GameOverScore", "GameOverScore", menu.gameOverPanel);

		// Prefabs; a player tile's children stand in the order that MainMenuManager reads.
		menu.newUserPrefab = image(make("NewPlayer", null, null), "new_player").gameObject;
		menu.newUserPrefab.AddComponent<Button>();
		menu.existingUserPrefab = make("Player", null, null);
		menu.existingUserPrefab.AddComponent<Button>();
		menu.existingUserPrefab.AddComponent<UserItemManager>();
		image(make("Picture", null, menu.existingUserPrefab), null);
		GameObject grid = make("Grid", null, menu.existingUserPrefab);
		text("Name", null, grid);
		GameObject best = make("Best", null, grid);
		image(make("Cup", null, best), "cup");
		text("HighScore", null, best);
		image(make("Delete", null, menu.existingUserPrefab), "delete").gameObject.AddComponent<Button>();
		image(make("Edit", null, menu.existingUserPrefab), "edit").gameObject.AddComponent<Button>();
		Engine.prefab(menu.newUserPrefab);
		Engine.prefab(menu.existingUserPrefab);

		GameObject shelf = make("Shelf", "Shelf", null);
		shelf.AddComponent<SpriteRenderer>().sprite = asset<Sprite>("shelf");
		shelf.transform.position = new Vector3(0, 2, 0);
		for (int i = 0; i < TOYS_ON_SCENE; i++) {
			GameObject toyGo = make("Toy" + (i + 1), "Toy", shelf);
			// The position is set in world space after parenting, so the toys stand at y 3
			// whatever the shelf's height: Toy1 at x -7 and Toy8 at x 7.
			toyGo.transform.position = new Vector3(2 * i - 7, 3, 0);
			toyGo.AddComponent<Toy>();
			toyGo.AddComponent<SpriteRenderer>();
			toyGo.AddComponent<Animator>();
			BoxCollider2D collider = toyGo.AddComponent<BoxCollider2D>();
			collider.size = new Vector2(1.5f, 1.5f);
			// A trigger collider reports the overlap with a box without pushing the toy about.
			collider.isTrigger = true;
			toyGo.AddComponent<GetBackHomeScript>();
		}
		// The good box is on the left and the bad box on the right, both tagged "ToyBox" so their
		// rules can be set together.
		toyBox("GoodBox", true, -4);
		toyBox("BadBox", false, 4);
	}

	private static GameObject make(string name, string tag, GameObject parent) {
		GameObject go = new GameObject(name);
		if (tag != null) {
			go.tag = tag;
		}
		// Unity's bool conversion is false for both null and a destroyed object, so either one
		// leaves a root object. Passing false keeps the fresh local position, rotation and scale
		// under the parent.
		if (parent) {
			go.transform.SetParent(parent.transform, false);
		}
		return go;
	}

	// A panel that its Animator slides in and out.
	private static GameObject panel(string name) {
		GameObject go = make(name, null, null);
		go.AddComponent<Animator>();
		return go;
	}

	private static Text text(string name, string tag, GameObject parent) {
		return make(name, tag, parent).AddComponent<Text>();
	}

	/// <summary>
	/// A null name leaves the image with no sprite.
	/// </summary>
	private static Image image(GameObject go, string spriteName) {
		Image image = go.AddComponent<Image>();
		if (spriteName != null) {
			image.sprite = asset<Sprite>(spriteName);
		}
		return image;
	}

	private static Button button(string name, GameObject parent, System.Action onClick) {
		Button button = make(name, null, parent).AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	private static void toyBox(string name, bool isGoodBox, float x) {
		GameObject go = make(name, "ToyBox", null);
		go.transform.position = new Vector3(x, -3, 0);
		go.AddComponent<ToyBox>().isGoodBox = isGoodBox;
		go.AddComponent<SpriteRenderer>().sprite = asset<Sprite>(isGoodBox ? "box_good" : "box_bad");
		go.AddComponent<BoxCollider2D>().size = new Vector2(4, 3);
	}

	/// <summary>
	/// Each call makes a new object that has only a name, so two calls with one name give two
	/// distinct assets; the tests recognise assets by that name.
	/// </summary>
	private static T asset<T>(string name) where T : Object, new() {
		T asset = new T();
		asset.name = name;
		return asset;
	}
}
