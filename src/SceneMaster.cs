/*
 * Runs one session of the letter-matching toy game: it builds per-mode letter tables, fills the
 * scene with named toys, and scores each drop that a Toy reports. restart resets score, life and
 * tables, picks a mode and letter, and calls refreshScene, which shows the items, writes the mode
 * and letter into every ToyBox and the on-screen label, and gives each toy a word and sprite.
 * correctToyDrop and incorrectToyDrop change points, life and the menu's Timer; once all toys of a
 * round are dropped correctly, a coroutine starts the next round. Losing the last life or a
 * timeout shows the game-over panel, and WaitAndShowMainMenu then saves the user's totals and
 * returns to the menu.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class SceneMaster : MonoBehaviour
{
	/// <summary>
	/// Number of words prepared per round and the value remainingToys is reset to, so a round ends
	/// after this many correct drops.
	/// </summary>
	private const int TOYS_ON_SCENE = 8;
	/// <summary>
	/// A letter is offered for a mode only when at least this many toy words match it in that mode.
	/// </summary>
	private const int MIN_RIGHT_WORDS_ON_SCENE = 2;

	/// <summary>
	/// Extra seconds and points granted only for a round finished with no wrong drop.
	/// </summary>
	public const int SUPER_BONUS_TIME = 5;
	public const int SUPER_BONUS_POINTS = 5;
	//to contain index of game mode - start, middle, end
	public int gameMode;
		
	//to contain current mode and letter 
	public string letter;

	public SoundManager soundManager;
	public AdMobManager adManager;

	//stores list of game modes achievable on startup - the ones where game modes can be created for existing toys
	public ArrayList[] startupAvailGameModes = new ArrayList[3];
	//for given mode for every letter stores goodWords
	public Dictionary<string, ArrayList>[] availGoodWords = new Dictionary<string, ArrayList>[3];
	//stores (during game) list of game modes achievable now
	public ArrayList[] currentAvailGameModes = new ArrayList[3];

	public UserBean currentUser;

	/// <summary>
	/// Never goes below zero, because incorrectToyDrop deducts only while it is positive.
	/// </summary>
	private int points = 0;

	/// <summary>
	/// Counts correct and wrong drops alike, so it equals TOYS_ON_SCENE at round end only when no
	/// drop was wrong.
	/// </summary>
	private int answersThisRound = 0;

	/// <summary>
	/// Counts down once per correct drop; reaching zero ends the round.
	/// </summary>
	private int remainingToys = 0;

	//list of inactive toys. Items come here when toy was correctly dropped
	private List<GameObject> inactiveToys = new List<GameObject>();

	/// <summary>
	/// Reset to 3 by restart; reaching 0 ends the game.
	/// </summary>
	private int life = 3;
	
	/// <summary>
	/// Lets restart skip showGameItems when the items are already shown.
	/// </summary>
	private bool gameItemsVisible;

	//list of all game items
	private List<GameObject> allGameObjects;
	//list of hidden game items

	private List<GameObject> hiddenGameItems;

	/// <summary>
	/// Needs an Animator and a child Text, both used by displayToyName.
	/// </summary>
	public GameObject messageToyName;

	// Use this for initialization
	void Start ()
	{
		soundManager = GetComponent<SoundManager>();
		adManager = GetComponent<AdMobManager>();

		// Array.Copy copies the references to the three ArrayLists, not their contents; the arrays
		// stay unfilled until restart runs initializeStartupAvailGameModes and repeats this copy.
		Array.Copy(startupAvailGameModes, currentAvailGameModes, 3);

		// Must run before hideGameItems, because FindGameObjectsWithTag finds only active objects;
		// this list is the only way to reach the items once they are hidden.
		prepareAllGameItems();

		//hide game items
		hideGameItems();

	}

	public int getLife ()
	{
		return life;
	}

	public void prepareAllGameItems() {
		allGameObjects = new List<GameObject>();

		GameObject[] toys = GameObject.FindGameObjectsWithTag("Toy");
		foreach (GameObject gameObj in toys) {
			allGameObjects.Add(gameObj);
		}
		
		GameObject[] toyBoxes = GameObject.FindGameObjectsWithTag("ToyBox");
		foreach (GameObject gameObj in toyBoxes) {
			allGameObjects.Add(gameObj);
		}
		
		GameObject[] shelves = GameObject.FindGameObjectsWithTag("Shelf");
		foreach (GameObject gameObj in shelves) {
			allGameObjects.Add(gameObj);
		}

	}

	public void hideGameItems() {
		hiddenGameItems = new List<GameObject>();

		GameObject[] toys = GameObject.FindGameObjectsWithTag("Toy");
		foreach (GameObject gameObj in toys) {
			hiddenGameItems.Add(gameObj);
			// The toy is put back at its start position before it is deactivated, so it reappears
			// there.
			GetBackHomeScript gbh = gameObj.GetComponent<GetBackHomeScript>();
			if (gbh) {
				gbh.resetPosition();
			}
			gameObj.SetActive(false);
		}
		
		GameObject[] toyBoxes = GameObject.FindGameObjectsWithTag("ToyBox");
		foreach (GameObject gameObj in toyBoxes) {
			hiddenGameItems.Add(gameObj);
			gameObj.SetActive(false);
		}
		
		GameObject[] shelves = GameObject.FindGameObjectsWithTag("Shelf");
		foreach (GameObject gameObj in shelves) {
			hiddenGameItems.Add(gameObj);
			gameObj.SetActive(false);
		}
		gameItemsVisible = false;
		adManager.hideBanner();
	}

	public void showGameItems () 
	{
		// Uses the list built in Start, since hidden items can no longer be found by tag.
		foreach (GameObject obj in allGameObjects) {
			obj.SetActive(true);
		}

		gameItemsVisible = true;
	}

	public void restart() {
		if (!gameItemsVisible) {
			showGameItems();
		}

		points = 0;
		life = 3;
		answersThisRound = 0;

		// The tables are rebuilt on every restart, clearing the previous game's lists.
		initializeStartupAvailGameModes();
		Array.Copy(startupAvailGameModes, currentAvailGameModes, 3);
		randomizeGameMechanics();
		refreshScene();
		// false sets the score and life text without playing their change animations.
		updateScore(false);
		updateLife(false);
		adManager.showBanner();
	}

	private void updateScore(bool withAnimation) {
		GameObject scoreTextGo = GameObject.FindGameObjectWithTag("ScoreText");
		ScoreTextManager scoreTextMgr = scoreTextGo.GetComponent<ScoreTextManager>();
		scoreTextMgr.setScore(points, withAnimation);
	}

	private void updateLife(bool withAnimation) {
		GameObject lifeTextGo = GameObject.FindGameObjectWithTag("LifeText");
		LifeTextManager lifeTextMgr = lifeTextGo.GetComponent<LifeTextManager>();
		lifeTextMgr.setLife(life, withAnimation);
	}

	//set list of users selected letters for every available mode
	private void initializeStartupAvailGameModes()
	{
		// Mode 0 matches the first letter, mode 1 an inner letter, mode 2 the last letter, the
		// same tests Toy.matchLetterAndBox applies.
		for (int mode = 0; mode < 3; mode++) {
			startupAvailGameModes[mode] = new ArrayList(1);
			availGoodWords[mode] = new Dictionary<string, ArrayList>();
			for(int y = 0; y < Constants.LETTERS_AVAIL.Length; y++)
			{
				int counter = 0;
				string letter = Constants.LETTERS_AVAIL[y].ToString();
				availGoodWords[mode][letter] = new ArrayList();
				for(int j = 0; j < Constants.TOY_WORDS.Length; j++)
				{
					string toy = Constants.TOY_WORDS[j];

					// The single & evaluates both sides, so the Substring in the mode 1 branch
					// runs for every word reaching it, and each TOY_WORDS entry needs at least two
					// characters. Substring drops the first and last characters: for "ball" and
					// letter "a" the inner part is "al", which matches.
					if (mode == 0 & toy.StartsWith(letter)) {
						counter++;
						availGoodWords[mode][letter].Add(toy);
					}
					else if (mode == 2 & toy.EndsWith(letter)) {
						counter++;
						availGoodWords[mode][letter].Add(toy);
					}
					else if (mode == 1 & (toy.Substring(1, toy.Length - 2).IndexOf(letter)) > -1) {
						counter++;
						availGoodWords[mode][letter].Add(toy);
					}
				}
				// Example: if only one toy word starts with a letter, counter is 1, below 2, so
				// the letter is not offered and its word list is emptied, which
				// randomizeGameMechanics then skips.
				if(counter >= MIN_RIGHT_WORDS_ON_SCENE)
				{
					startupAvailGameModes[mode].Add(letter);
				}
				else {
					availGoodWords[mode][letter].Clear();
				}
			}
		}

	}

	//randomize game mode, letter and type
	private void randomizeGameMechanics() 
	{
		//randomize mode
		gameMode = UnityEngine.Random.Range(0, 3);
		// Every letter is a key, including those with emptied lists, so the loop redraws until it
		// hits a letter with words; it relies on the chosen mode having at least one such letter.
		string[] letters = availGoodWords[gameMode].Keys.ToArray();
		do {
			letter = letters[UnityEngine.Random.Range(0,letters.Count())];
		} while (availGoodWords[gameMode][letter].Count == 0);
	}

	private void refreshScene() 
	{
		// Measured only for the timing line written to the debug log at the end.
		DateTime startTime = DateTime.Now;

		//show hidden items
		showGameItems();

		//update toyBox(es)
		GameObject[] toyBoxes = GameObject.FindGameObjectsWithTag("ToyBox");
		foreach (GameObject toyBoxGo in toyBoxes) {
			ToyBox toyBox = toyBoxGo.GetComponent<ToyBox>();
			if(toyBox) {
				// Toy reads these values when it is dropped, to decide whether the drop is
				// correct.
				toyBox.gameMode = gameMode;
				toyBox.letter = letter;
			}
		}

		//update modeAndLetter string
		//GameMode/Letter display
		string strForGamemodeAndLetter;
		// Example: mode 1 with letter "a" shows "_A_", the blank marking where the letter must sit
		// in the word.
		if(gameMode == 0) {
			strForGamemodeAndLetter = letter.ToUpper() + "_";
		} else if (gameMode == 1) {
			strForGamemodeAndLetter = "_" + letter.ToUpper() + "_";
		} else {
			strForGamemodeAndLetter = "_" + letter.ToUpper();
		}

		GameObject modeAndLetterGo = GameObject.FindGameObjectWithTag("ModeAndLetter");
		if (modeAndLetterGo) {
			ModeAndLetter modeAndLetter = modeAndLetterGo.GetComponent<ModeAndLetter>();
			if (modeAndLetter) {
				modeAndLetter.modeAndLetter.text =  strForGamemodeAndLetter;
			}
		}

		//choose some toys and make them matching current item
		//from available toys choose randomly number of them to be:
		//at least 2 matching words
		// and the rest replaced by toys not matching words
		int maxpossibleItems = Math.Min(6, availGoodWords[gameMode][letter].Count);
		// Random.Range with ints excludes the upper bound: with 9 matching words the maximum is 6
		// and 2 to 5 good words are drawn; with exactly 2 both bounds are 2 and the result is 2.
		int goodWordsOnStage = UnityEngine.Random.Range (Math.Min(MIN_RIGHT_WORDS_ON_SCENE, maxpossibleItems), maxpossibleItems);
		ArrayList goodWordsTemp = new ArrayList();
		ArrayList remainingGoodWords = new ArrayList(availGoodWords[gameMode][letter]);

		// Each pick is removed from remainingGoodWords, so no word is chosen twice.
		while (goodWordsTemp.Count < goodWordsOnStage)
		{
			int j = UnityEngine.Random.Range(0, remainingGoodWords.Count);
			string goodWord = remainingGoodWords[j].ToString();
			if(goodWordsTemp.IndexOf(goodWord) == -1)
			{
				goodWordsTemp.Add(goodWord);
				remainingGoodWords.Remove(goodWord);
			}
		}

		// The rest of the slots get random words that match neither the letter nor a word already
		// chosen, so every toy shows a different word.
		while (goodWordsTemp.Count < TOYS_ON_SCENE)
		{
			string otherWord = Constants.TOY_WORDS[UnityEngine.Random.Range(0, Constants.TOY_WORDS.Count())];
			if(availGoodWords[gameMode][letter].IndexOf(otherWord) == -1 & goodWordsTemp.IndexOf(otherWord) == -1)
				goodWordsTemp.Add(otherWord);
		}

		// Toys dropped correctly last round are inactive and would be missed by the tag search
		// below, so they are reset and reactivated first.
		foreach (GameObject toy in inactiveToys) {
			GetBackHomeScript gbh = toy.GetComponent<GetBackHomeScript>();
			if(gbh) {
				gbh.resetPosition();
			}
			toy.SetActive(true);
		}
		inactiveToys.Clear();

		GameObject[] toys = GameObject.FindGameObjectsWithTag("Toy");
		if(toys.Count() > TOYS_ON_SCENE){
			Utils.error("Number of toys to be updated is more than TOYS_ON_SCENE, WTF???");
			remainingToys = TOYS_ON_SCENE;
		}

		// Each toy takes a random remaining word, which is then removed; the sprite is looked up
		// at the word's index in TOY_WORDS, so toySprites must follow the same order.
		foreach (GameObject toyGo in toys) {
			Toy toy = toyGo.GetComponent<Toy>();
			int j = UnityEngine.Random.Range(0, goodWordsTemp.Count);
			string s = goodWordsTemp[j].ToString();
			goodWordsTemp.Remove(s);
			if(toy) {
				toy.toyName = s;
				SpriteRenderer sr = toyGo.GetComponent<SpriteRenderer>();
				int i  = Array.IndexOf(Constants.TOY_WORDS, s);
				if(sr) {
					sr.sprite = Constants.instance.toySprites[i];
				}
				else {
					Utils.error("Cant find SpriteRenderer on object " + toyGo.name);
				}
			}
			else {
				Utils.error("Cant find toyFields on object " + toyGo.name);
			}
			toy.startup();
		}
		// Overrides the value set above, so a round always needs TOYS_ON_SCENE correct drops.
		remainingToys = TOYS_ON_SCENE;
		answersThisRound = 0;

		Debug.Log("refreshScene took: " + (DateTime.Now - startTime).ToString());
	}


	public void displayToyName(string toyName) {
		// Jumping to the idle state first restarts the message even if the previous one is still
		// playing.
		messageToyName.GetComponent<Animator>().Play("messageToyNameIdle");
		messageToyName.GetComponentInChildren<Text>().text = toyName;
		messageToyName.GetComponent<Animator>().SetTrigger("play");
	}
	
	public void correctToyDrop() {

		// currentUser must be set before a game starts.
		currentUser.wordsCorrect++;

		remainingToys--;
		points++;
		answersThisRound++;
		updateScore(true);

		soundManager.play(soundManager.audioSuccessToyDrop);

		// Time bonus shrinks as the score grows: at 30 points a correct drop adds 2 seconds, at 70
		// it adds 1, and from 100 on none.
		if(points < 50) {
			GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>().timer.addSeconds(2);
		}
		else if(points < 100) {
			GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>().timer.addSeconds(1);
		}
		else {
			//don't add time
		}

		if (remainingToys == 0) {

			//reset scene only when all toys are dropped correctly
			adManager.showBanner();
			// Example: 8 correct drops and no wrong one give 8 answers, so the player earns 5
			// points and 5 seconds and the next round starts after 3 seconds; one wrong drop makes
			// it 9, and the next round starts after 1 second with no bonus.
			if (answersThisRound == TOYS_ON_SCENE) {
				points = points + SUPER_BONUS_POINTS;
				updateScore(true);
				GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>().timer.stopTimer();
				GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>().showMessagePerfect();
				soundManager.play(soundManager.audioLevelPerfect);
				StartCoroutine(WaitAndResetScene(3f));
				//add bonus only if player answered everything correctly
				GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>().timer.addSeconds(SUPER_BONUS_TIME);
			} else {
				GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>().timer.stopTimer();
				StartCoroutine(WaitAndResetScene(1f));
			}

		}
		
	}

	public void incorrectToyDrop() {

		life--;
		updateLife(true);

		//deduct points
		if(points > 0) {
			points--;
			updateScore(true);
		}

		// A wrong drop counts as an answer, which rules out the perfect-round bonus for this
		// round.
		answersThisRound++;
		soundManager.play(soundManager.audioFailToyDrop);

		// Game over: clearing Toy.globalEnable stops both dragging and the drop checks in Toy.
		if(life == 0) {
			//GameOver
			GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>().timer.stopTimer();
			GameObject.FindGameObjectWithTag("UITextGameOver").GetComponent<UnityEngine.UI.Text>().text = Constants.MSGS[9];
			GameObject.FindGameObjectWithTag("GameOverScore").GetComponent<UnityEngine.UI.Text>().text = points.ToString();
			MainMenuManager mainMenu = GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>();
			mainMenu.gameOverPanel.GetComponent<Animator>().SetBool("visible", true);
			soundManager.play(soundManager.audioGameOver);
			StartCoroutine(WaitAndShowMainMenu(3f));
			adManager.hideBanner();
			Toy.globalEnable = false;
		}
		
		// The camera shakes on every wrong drop, including the one that ends the game.
		GameObject cameraGo = GameObject.FindGameObjectWithTag("MainCamera");
		if (cameraGo) {
			CameraShaker cameraShaker = cameraGo.GetComponent<CameraShaker>();
			if(cameraShaker) {
				cameraShaker.shakeIt();
			}
		}


	}


	/// <summary>
	/// Waits so the game-over panel stays on screen, then hides the items and adds this game's
	/// points, high score and game count to the user before storing it.
	/// </summary>
	IEnumerator WaitAndShowMainMenu(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		
		GameObject mainMenuGO = GameObject.FindGameObjectWithTag("MainMenuPanel");
		hideGameItems();
		if (mainMenuGO) {

			currentUser.totalPoints += points;
	
			if(currentUser.highScore < points) {
				currentUser.highScore = points;
			}
			currentUser.games++;
		
			GetComponent<PersistanceManager>().storeUser(currentUser);
			
			MainMenuManager mmm = mainMenuGO.GetComponent<MainMenuManager>();
			mmm.gameOverPanel.GetComponent<Animator>().SetBool("visible",true);
			
			mmm.showMenu();
			mmm.refreshProfiles();
		}
	}
	
	
	/// <summary>
	/// Picks a new mode and letter before refreshScene, so the boxes and label show them when the
	/// toys reappear.
	/// </summary>
	IEnumerator WaitAndResetScene(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		randomizeGameMechanics();
		soundManager.play(soundManager.audioEndRound);
		GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>().showMessageGameIntro();
		refreshScene();
	}

	/// <summary>
	/// Toys registered here are reset and reactivated by the next refreshScene.
	/// </summary>
	public void addToyToInactiveRegister(GameObject toy) {
		inactiveToys.Add(toy);
	}
	
	/*
	 * this is fired on timeout (whole game has duration window)
	 * shows message, and then after 3s kickoff to main menu
	 * handles data submission to the database same as waitAndShowMainMenu
	 */
	public void timeout ()
	{
		// Same game-over steps as losing the last life, but with a different message; Timer calls
		// this when time reaches zero.
		GameObject.FindGameObjectWithTag("UITextGameOver").GetComponent<UnityEngine.UI.Text>().text = Constants.MSGS[10];
		GameObject.FindGameObjectWithTag("GameOverScore").GetComponent<UnityEngine.UI.Text>().text = points.ToString();
		MainMenuManager mainMenu = GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>();
		mainMenu.gameOverPanel.GetComponent<Animator>().SetBool("visible", true);
		soundManager.play(soundManager.audioGameOver);
		StartCoroutine(WaitAndShowMainMenu(3f));
		adManager.hideBanner();
		Toy.globalEnable = false;

	}


}
