/*
 * Drives a user edit panel: arrow presses cycle pictureId through availPictures with wrap-around,
 * setData fills the panel from an existing user and resetData prepares a new one. startPress
 * rejects blank names with a failure sound; otherwise it saves a UserBean, makes it the current
 * user, hides the panel, restarts the scene master and shows the main menu. Start must run first,
 * since it finds the picture object and sound manager the other methods use.
 */
using UnityEngine;

using UnityEngine.UI;

public class UserPanelManager : MonoBehaviour {

	public int pictureId;
	public string userName;

	public GameObject pictureGo;
	public Sprite[] availPictures;
	public GoogleAnalyticsV3 googleAnalytics;
	public SoundManager soundManager;

	public int userId;
	
	void Start () {


		// -1 marks a new user, so startPress asks PersistanceManager for a fresh id instead of
		// reusing this one.
		userId = -1; 
		pictureGo = GameObject.FindGameObjectWithTag ("UserEditPicture");
		soundManager = GameObject.FindGameObjectWithTag ("SceneMaster").GetComponent<SoundManager> ();
		updatePicture ();
	}

	private void updatePicture(){
		Image pictureImage = pictureGo.GetComponent<Image> ();
		pictureImage.sprite = availPictures [pictureId];
	}
	
	public void leftArrowPress(){
		soundManager.play (soundManager.audioButtonPressed);
		pictureId--;
		// Wraps backward: with 4 pictures, pressing left at index 0 gives index 3.
		if (pictureId < 0) {
			pictureId = availPictures.Length - 1;	
		}
		updatePicture ();
	}
	
	public void rightArrowPress(){
		soundManager.play (soundManager.audioButtonPressed);
		pictureId++;
		// Wraps forward: with 4 pictures, index 3 plus one exceeds 3 and becomes 0.
		if (pictureId > availPictures.Length - 1) {
			pictureId = 0;	
		}
		updatePicture ();
	}

	public void resetData(){
		userId = -1;
		pictureId = 0;
		updatePicture ();
		if (LanguageManager.DEFAULT_LANG == LanguageManager.LANG_EN) {
			GameObject.FindGameObjectWithTag ("UserEditName").GetComponent<InputField> ().text = "Superkid";
		} else {
			GameObject.FindGameObjectWithTag ("UserEditName").GetComponent<InputField> ().text = "Geniusz";
		}
	}

	public void setData(UserBean userBean){
		// Id and picture are held as strings, so int.Parse throws a FormatException if either is
		// not numeric.
		userId = int.Parse (userBean.id);
		pictureId = int.Parse(userBean.picture);
		updatePicture ();
		GameObject.FindGameObjectWithTag ("UserEditName").GetComponent<InputField> ().text = userBean.name;
	}

	public void startPress(){
		// ';' separates the saved fields, so it is taken out of the name.
		string name = GameObject.FindGameObjectWithTag("UserEditName").GetComponent<InputField>().text.Replace(";", "");
		// A name made only of spaces is rejected, but an accepted name is saved untrimmed.
		if (name.Trim().Length > 0) {
			SceneMaster sceneMaster = GameObject.FindGameObjectWithTag ("SceneMaster").GetComponent<SceneMaster> ();
			PersistanceManager persistanceManager = sceneMaster.GetComponent<PersistanceManager> ();
			UserBean userBean = new UserBean();
			userBean.name = name;
			userBean.picture = pictureId.ToString();
			if(userId == -1){ //new user
				userBean.id = persistanceManager.getNewUserID();
			}else{ //editing user
				userBean.id = userId.ToString();
			}
			persistanceManager.storeUser(userBean);
			sceneMaster.currentUser = userBean;

			googleAnalytics.LogScreen("User Creation - START GAME");
			gameObject.GetComponent<Animator>().SetBool("visible",false);
			soundManager.play(soundManager.audioStartTheGame);
			sceneMaster.restart();
			
			MainMenuManager mainMenuManager = GameObject.FindGameObjectWithTag("MainMenuPanel").GetComponent<MainMenuManager>();
			// If no object has the MainMenuPanel tag, the GetComponent call above already throws
			// before this check is reached.
			if(mainMenuManager){
				mainMenuManager.showGameObjects();
				mainMenuManager.showMessageGameIntro();
				mainMenuManager.timer.resetTimer();
			}else{
				Utils.error("Cannot find MainMenuManager to show game items");
			}    
		} else {
			soundManager.play(soundManager.audioFailToyDrop);
		}
	}
}
