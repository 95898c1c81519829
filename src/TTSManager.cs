/*
 * Plays spoken words from audio clips in Resources, in a folder per language, through the
 * SceneMaster's SoundManager. Awake also starts an Android text-to-speech helper through JNI; any
 * failure there is only logged.
 */
using UnityEngine;

public class TTSManager : MonoBehaviour {
	public const string LANG_PL = "pl";
	public const string LANG_EN = "en";

	
	public static string currentLanguage;
	public static SoundManager soundManager;

	private static AndroidJavaClass androidClass;

	void Awake () {
		soundManager = GameObject.FindGameObjectWithTag("SceneMaster").GetComponent<SoundManager>();
		
		try {
			AndroidJNI.AttachCurrentThread();  
			androidClass = new AndroidJavaClass("com.galdanex.unitybridge.TTSHelper");
			AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
			// The engine is started in Polish no matter what currentLanguage holds.
			androidClass.CallStatic("initializeTTSEngine", activity, LANG_PL);
		} catch {
			Utils.error("Error in TTSManager Awake() for android");
		}

	}


	public static void playText(string text) {
		// Example: language "en" and text "ball" load the clip at Resources path "words/en/ball".
		string filename = "words/" + currentLanguage + "/" + text;
		AudioClip clip = (AudioClip)Resources.Load(filename, typeof(AudioClip));
		soundManager.play(clip, 1.0f);
	}

	public static void playToyName(string text) {
		string s = sanitizeText(text);
		playText(s);
	}

	public static string sanitizeText(string text) {
		// Lowercases and folds Polish letters to plain ones so the name fits a clip file name:
		// "Łódź" becomes "lodz".
		return text.ToLower().Replace("ł","l").Replace("ó","o").Replace("ź","z").Replace("ż","z").Replace("ń","n").Replace("ś","s").Replace("ć","c").Replace("ą", "a").Replace("ę","e");
	}



	public static void setLanguage(string language) {
		currentLanguage = language;
		//after change of language play a confirmation
		playText("language");
	}

	//return language read from the device or pl by default
	public static string getDeviceLanguage() {
		try {
			// Any failure here, such as running off Android, falls back to Polish.
			return androidClass.CallStatic<string>("getCurrentLanguage");
		} catch {
			Utils.error("Error in getDeviceLanguage, returning default pl");
			return LANG_PL;
		}
	}

}
