/*
 * Drives the main menu: it lists stored user profiles as buttons and routes their clicks to
 * starting a game, editing a profile, or deleting one after a confirmation panel. Profile data
 * comes from the PersistanceManager found on the object tagged SceneMaster, and refreshProfiles
 * rebuilds the list after a deletion. Menu visibility is an animator bool, and hideGameObjects and
 * showGameObjects switch the in-game panels through their own animators. Starting a game hands the
 * chosen user to SceneMaster, shows the game panels, and shows the intro message, which holds toy
 * input and the timer until hideMessageGameIntro is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenuManager : MonoBehaviour
{
	/// <summary>
	/// Animator on this object; showMenu and hideMenu drive its "menuVisible" bool.
	/// </summary>
	protected Animator animator;
	public GameObject lifePanel;
	public GameObject scorePanel;
	public GameObject modeAndLetterPanel;
	public GameObject languagePanel;
	public GameObject editUserPanel;
	public GameObject existingUsersPanel;
	public GameObject existingUserPrefab;
	public GameObject userInGamePicture;
	public GameObject gameOverPanel;
	public GameObject messagePerfect;
	public GameObject newUserPrefab;
	public GameObject messageGameIntro;
	public GameObject areYouSurePanel;
	public GameObject timerPanel;
	/// <summary>
	/// Start overwrites this with the Timer on timerPanel, so any Inspector value is replaced.
	/// </summary>
	public Timer timer;
	public SoundManager soundManager;
	public GoogleAnalyticsV3 googleAnalytics;
	/// <summary>
	/// Set by buttonDeletePressed and used by areYouSureDeleteYes; it is cleared after a delete, so
	/// a second confirmation does nothing.
	/// </summary>
	private string deleteUserId;
	/// <summary>
	/// Mirrors the last value that showMenu or hideMenu wrote to the animator's "menuVisible" bool.
	/// </summary>
	public bool isMenuVisible = true;

	void Start () {
		
		animator = GetComponent<Animator> ();
		soundManager = GameObject.FindGameObjectWithTag ("SceneMaster").GetComponent<SoundManager> ();
		// The profiles are built before showMenu, so the list is already filled when the menu
		// animates in.
		refreshProfiles ();
		showMenu ();

		googleAnalytics.StartSession();
		timer = timerPanel.GetComponent<Timer>();
	}

	public void areYouSureDeleteYes() {
		// Acts only while a deletion is pending, so a repeated click after the reset is ignored.
		if (deleteUserId!=string.Empty) {
			PersistanceManager pm = GameObject.FindGameObjectWithTag ("SceneMaster").GetComponent<PersistanceManager> ();
			pm.deleteUser (deleteUserId);
			deleteUserId = string.Empty;
			// Rebuilding removes the deleted profile's item and brings back the "new user" slot if
			// the count has dropped below three.
			refreshProfiles ();
			showMenu ();
			areYouSurePanel.SetActive (false);
		}
	}

	public void hideMessageGameIntro() {
		messageGameIntro.gameObject.SetActive (false);
		// Undoes showMessageGameIntro: toys accept input again and the timer runs.
		Toy.globalEnable = true;
		timer.startTimer ();
	}

	public void showMessageGameIntro() {
		messageGameIntro.gameObject.SetActive (true);
		SceneMaster sm = GameObject.FindGameObjectWithTag ("SceneMaster").GetComponent<SceneMaster> ();
		Image image = messageGameIntro.transform.GetChild (0).GetComponent<Image> ();
		// The game mode indexes the intro boards, so each mode needs a board at that position.
		image.sprite = Constants.instance.introductionBoards [sm.gameMode];
		messageGameIntro.gameObject.SetActive (true);
		Toy.globalEnable = false;
		timer.stopTimer ();
	}

	public void refreshProfiles() {
		// First removes every existing item, then adds a "new user" item (only while fewer than
		// three users exist), followed by one item per stored user.
		int childCount = existingUsersPanel.transform.childCount;
		if (childCount>0) {
			// Children are copied to a list first, because detaching them inside the index loop
			// would shift the indices of the remaining children.
			List<GameObject> list = new List<GameObject> ();
			for (int x = 0; x < childCount; x++) {
				GameObject go = existingUsersPanel.transform.GetChild (x).gameObject;
				list.Add (go);
			}
			foreach(GameObject g in list) {
				// Destroy takes effect only later in the frame, so each item is detached at once
				// to keep it out of the panel's layout next to the new items.
				g.transform.SetParent(null, false); 
				Destroy(g);
			}
		}

		PersistanceManager pm = GameObject.FindGameObjectWithTag ("SceneMaster").GetComponent<PersistanceManager> ();
		List<UserBean> users = pm.getUsers ();
		if (users.Count < 3) {
			
			GameObject newUserItem = Instantiate (newUserPrefab) as GameObject;
			newUserItem.transform.SetParent (existingUsersPanel.transform, false); 
			Button bt = newUserItem.GetComponent<Button> ();
			bt.onClick.AddListener (
				() => {
					buttonNewPressed();
				}
			);

		}

		if (users != null) {
			foreach (UserBean bean in users) {
				Debug.Log ("User data:" + bean.ToString ());
				GameObject item = Instantiate (existingUserPrefab) as GameObject;
				item.transform.SetParent (existingUsersPanel.transform, false); 

				// The prefab layout is: child 0 is the picture, child 1 holds the name and high
				// score, child 2 is the delete button and child 3 is the edit button.
				Transform gridPanel = item.transform.GetChild (1);
				Text nameText = gridPanel.GetChild(0).GetComponent<Text>();
				nameText.text = bean.name;

				Text highScore = gridPanel.GetChild(1).GetChild(1).GetComponent<Text>();
				highScore.text = bean.highScore.ToString ();

				Transform userPicturePanel = item.transform.GetChild (0);
				// The stored picture is a number string used as an index into the edit panel's
				// pictures; for example, "2" shows availPictures[2].
				userPicturePanel.GetComponent<Image>().sprite = editUserPanel.GetComponent<UserPanelManager>().availPictures[int.Parse(bean.picture)];

				Button bt = item.GetComponent<Button> ();
				bt.onClick.AddListener (
					() => {
						buttonUserPressed();
					}
				);

				UserItemManager uim = item.GetComponent<UserItemManager> ();
				// The bean is kept on the item so that the click handlers can find the pressed
				// user through the EventSystem selection.
				uim.user = bean;

				Button btDelete = item.transform.GetChild (2).GetComponent<Button> ();
				btDelete.onClick.AddListener (
					() => {
						buttonDeletePressed();
					}
				);

				Button btEdit = item.transform.GetChild (3).GetComponent<Button> ();
				btEdit.onClick.AddListener (
					() => {
						buttonEditPressed();
					}
				);


				

			}
		}
	}


	public void buttonEditPressed() {
		EventSystem es = GameObject.FindGameObjectWithTag ("EventSystem").GetComponent<EventSystem> ();
		GameObject selectedGo = es.currentSelectedGameObject;
		// The clicked edit button is a child of the user item, so the UserItemManager sits on its
		// parent.
		UserItemManager uim = selectedGo.transform.parent.GetComponent<UserItemManager> ();
		UserBean bean = uim.user;
		// The user's data is loaded into the edit panel before the panel is shown.
		editUserPanel.GetComponent<UserPanelManager> ().setData (bean);
		hideMenu ();
		Animator anim = editUserPanel.GetComponent<Animator>();
		anim.SetBool ("visible", true);
		soundManager.play (soundManager.audioButtonPressed);
	}

	public void buttonDeletePressed() {
		soundManager.play (soundManager.audioButtonPressed);
		EventSystem es = GameObject.FindGameObjectWithTag ("EventSystem").GetComponent<EventSystem> ();
		GameObject selectedGo = es.currentSelectedGameObject;
		UserItemManager uim = selectedGo.transform.parent.GetComponent<UserItemManager> ();
		UserBean bean = uim.user;
		Debug.Log ("show delete panel " + bean.id);
		deleteUserId = bean.id;
		hideMenu ();
		// Message 3 contains a player placeholder, which is replaced with the user's name.
		string message = Constants.MSGS[3].Replace(Constants.MSGS_REPLACE_PLAYER, bean.name);
		areYouSurePanel.transform.GetChild(0).GetComponent<Text>().text = message;
		areYouSurePanel.SetActive (true);
	}

	public void showMenu() {
		// Any open confirmation closes whenever the menu comes back.
		areYouSurePanel.SetActive (false);
		isMenuVisible = true;
		animator.SetBool ("menuVisible", isMenuVisible);
		hideGameObjects ();
	}

	public void hideMenu() {
		isMenuVisible = false;
		animator.SetBool ("menuVisible", isMenuVisible);
	}

	public void hideGameObjects() {
		scorePanel.GetComponent<Animator>().SetBool ("visible" , false);
		lifePanel.GetComponent<Animator>().SetBool ("visible" , false);
		modeAndLetterPanel.GetComponent<Animator>().SetBool ("panelVisible" , false);
		// The language panel is shown with the menu and hidden during play, the opposite of the
		// other panels.
		languagePanel.GetComponent<Animator>().SetBool ("visible" , true);
		gameOverPanel.GetComponent<Animator>().SetBool ("visible" , false);
		editUserPanel.GetComponent<Animator>().SetBool ("visible" , false);
		timerPanel.GetComponent<Animator>().SetBool ("visible" , false);
		messageGameIntro.SetActive(false);
	}

	public void showGameObjects() {
		scorePanel.GetComponent<Animator>().SetBool ("visible" , true);
		lifePanel.GetComponent<Animator>().SetBool ("visible" , true);
		modeAndLetterPanel.GetComponent<Animator>().SetBool ("panelVisible" , true);
		languagePanel.GetComponent<Animator>().SetBool ("visible" , false);
		timerPanel.GetComponent<Animator>().SetBool ("visible" , true);
		editUserPanel.GetComponent<Animator>().SetBool ("visible" , false);
	}

	public void buttonNewPressed() {
		hideMenu ();
		// Clears the edit panel so that a new profile starts empty.
		editUserPanel.GetComponent<UserPanelManager> ().resetData();
		Animator anim = editUserPanel.GetComponent<Animator>();
		anim.SetBool ("visible", true);
		soundManager.play (soundManager.audioButtonPressed);
	}

	public void showMessagePerfect () {
		Animator messagePerfectAnim = messagePerfect.GetComponent<Animator>();
		messagePerfectAnim.SetTrigger("play");
	}

	//Called when one of the users has been selected for the gameplay
	public void buttonUserPressed () {
		Debug.Log ("button User Pressed()");
		soundManager.play (soundManager.audioStartTheGame);
		SceneMaster sm = GameObject.FindGameObjectWithTag ("SceneMaster").GetComponent<SceneMaster> ();
		if (sm) {
			EventSystem es = GameObject.FindGameObjectWithTag ("EventSystem").GetComponent<EventSystem> ();
			GameObject selectedGo = es.currentSelectedGameObject;
			if (selectedGo) {
				// Here the selected object is the user item itself, whose Button was clicked, so
				// the UserItemManager is read from it directly rather than from a parent.
				UserItemManager uim = selectedGo.GetComponent<UserItemManager> ();
				if (uim) {
					Debug.Log ("Selected:" + uim.user.ToString ());
					sm.currentUser = uim.user;
					userInGamePicture.transform.GetChild(0).GetComponent<Image>().sprite = editUserPanel.GetComponent<UserPanelManager>().availPictures[int.Parse(uim.user.picture)];
					sm.restart ();
					showGameObjects ();
					hideMenu ();
					sm.adManager.showBanner();
					// The intro message pauses the toys and stops the timer; the timer is then
					// reset before hideMessageGameIntro starts it again.
					showMessageGameIntro ();
					timer.resetTimer ();
				} else {
					Debug.Log ("Cannot find uim");
				}
			} else {
				Debug.Log ("Nothing is selected");
			}
		} else {
			Utils.error ("Cannot find SceneMaster in buttonUserPressed in MainMenuManager");
		}
	}





}
