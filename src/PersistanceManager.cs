/*
 * Stores user profiles as key-value strings through static get and store calls on an Android Java
 * helper class, which Awake sets up once with the current activity. The key userIds holds a
 * semicolon-separated list of ids, and each profile's text form is kept under userData_ followed
 * by its id. getUsers reads the list and loads each profile, while storeUser, deleteUser and
 * getNewUserID read and rewrite that list. Read failures come back as an empty string; write
 * failures are not caught here.
 */
using UnityEngine;
using System.Collections.Generic;

public class PersistanceManager : MonoBehaviour {

	/// <summary>
	/// Shared by every instance; it stays null if Awake's setup fails, and each getValue then
	/// returns an empty string.
	/// </summary>
	private static AndroidJavaClass androidClass;
	public static string KEY_USER_IDS = "userIds" ;
	public static string KEY_USER_DATA = "userData_";

	private void Awake() {
		try {
			// Attaches the current thread to the Java VM before any JNI calls are made.
			AndroidJNI.AttachCurrentThread ();
			androidClass = new AndroidJavaClass ("com.galdanex.unitybridge.PersistanceHelper");
			AndroidJavaClass playerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject> ("currentActivity");
			androidClass.CallStatic ("init", activity);
		} catch (System.Exception ex) {
			Utils.error ("Error in PersistanceManager Awake() for android: " + ex.ToString ());
		}
	}



	public void recordException(string exception) {
		try{
			androidClass.CallStatic("catchException", exception);
		}catch{
			Debug.LogError ("Couldnt record the exception: " + exception);
		}
	}

	public string getNewUserID() {
		string userIds = getValue (KEY_USER_IDS);
		if (userIds == string.Empty) {
			return "1";
		}
		string[] ids = userIds.Split (';');
		// Starting at 1 keeps new ids above 1; for "1;3;" the empty entry fails to parse and is
		// skipped, max becomes 3, and "4" is returned.
		int max = 1;
		foreach (string id in ids) {
			try {
				int i = int.Parse(id);
				if (i > max) {
					max = i;
				}
			}catch {

			}
		}
		max += 1;
		Debug.Log ("Getting new User ID:" + max);
		return max.ToString();

	}

	public List<UserBean> getUsers() {
		string userIds = getValue (KEY_USER_IDS);
		if (userIds != string.Empty) {
			string[] ids = userIds.Split (';');
			List<UserBean> users = new List<UserBean> ();
			foreach (string id in ids) {
				
				// Empty entries, such as the one after a trailing semicolon, are skipped.
				if (id != string.Empty) {
					string userData = getValue (KEY_USER_DATA + id);
					UserBean user = new UserBean ();
					try {
						user.init (userData);
						users.Add (user);
					} catch {
						Utils.error ("Cannot load user with details: " + userData);
					}
				}
			}
			return users;
		} else {
			return new List<UserBean>();
		}

	}

	public void deleteUser(string userId) {
		Debug.Log ("Deleting user with id:" + userId);
		try {
			string userIds = getValue (KEY_USER_IDS);
			if (userIds != string.Empty) {
				string newIds = string.Empty;
				string[] ids = userIds.Split (';');
				foreach (string id in ids) {

					// Rebuilds the list without the given id; for example, deleting "2" from
					// "1;2;3" stores "1;3;".
					if (id != userId && id!=string.Empty) {
						newIds += id + ";";
					}
				}
				setValue (KEY_USER_IDS, newIds);
			} 
			// The profile's data is overwritten with an empty string rather than having its key
			// removed.
			setValue (KEY_USER_DATA + userId, string.Empty);
		} catch {
			Utils.error ("Error while delete");
		}
	}

	public void storeUser(UserBean bean) {
		UserBean existingBean = getUserWithId (bean.id);
		// When the incoming bean has a lower game count than the stored copy, its statistics are
		// replaced by the stored ones, while its name and picture are still saved.
		if (existingBean != null && bean.games < existingBean.games) {
			bean.games = existingBean.games;
			bean.highScore = existingBean.highScore;
			bean.totalPoints = existingBean.totalPoints;
			bean.wordsCorrect = existingBean.wordsCorrect;
			bean.lastPlayed = existingBean.lastPlayed;
		
		}
		Debug.Log ("Storing user data, id:" + KEY_USER_DATA + bean.id + " data:" + bean.ToString ());
		setValue (KEY_USER_DATA + bean.id, bean.ToString ());
		string userIds = getValue (KEY_USER_IDS);
		bool found = false;
		Debug.Log ("ids:" + userIds + " vs bean.id" + bean.id);
		// When the list is empty, Split yields one empty entry, which never equals a real id.
		string[] ids = userIds.Split (';');
		foreach (string id in ids) {
			if (bean.id == id) {
				found = true;
			}
		}
		if (!found) {
			string newIds;
			if (userIds == string.Empty) {
				newIds = bean.id.ToString ();

			} else {
				newIds = userIds + ";" + bean.id.ToString ();
			}
			Debug.Log ("Storing new ids:" + newIds);
			setValue (KEY_USER_IDS, newIds);
		} 
	}

	public UserBean getUserWithId(string id) {
		List<UserBean> users = getUsers ();
		foreach (UserBean user in users) {
			if (user.id.Equals (id)) {
				return user;
			}
		}
		return null;
	}



	public string getValue(string key)
	{

		try{
			// Any failure, including a helper class that was never set up, is logged and turned
			// into an empty string.
			string value = androidClass.CallStatic<string> ("get", key);
			Debug.Log ("GET Key:" + key + " value:" + value);
			return value;
		}catch(System.Exception ex) {
			Debug.LogException (ex);
			return string.Empty;
		}
	}

	public void setValue(string key, string value) {

		Debug.Log ("STORE Key:" + key + " value:" + value);
		// Exceptions here are not caught and reach the caller; deleteUser wraps its calls, while
		// storeUser does not.
		androidClass.CallStatic ("store", key, value);
	}



}
