using UnityEngine;

/// <summary>
/// Switches the game between Polish and English: letters, toy words, messages and spoken clips.
/// </summary>
public class LanguageManager : MonoBehaviour {

	public const string LANG_PL = TTSManager.LANG_PL;
	public const string LANG_EN = TTSManager.LANG_EN;

	//language of the device, read at start
	public static string DEFAULT_LANG = LANG_PL;

	void Start () {
		// English devices play in English, any other in Polish; no confirmation is played at start.
		DEFAULT_LANG = TTSManager.getDeviceLanguage() == LANG_EN ? LANG_EN : LANG_PL;
		applyLanguage(DEFAULT_LANG);
		TTSManager.currentLanguage = DEFAULT_LANG;
	}

	//called by the language buttons
	public void setLanguage(string language) {
		applyLanguage(language);
		TTSManager.setLanguage(language);
	}

	private void applyLanguage(string language) {
		bool english = language == LANG_EN;
		Constants.LETTERS_AVAIL = english ? Constants.LETTERS_EN : Constants.LETTERS_PL;
		Constants.TOY_WORDS = english ? Constants.TOY_WORDS_EN : Constants.TOY_WORDS_PL;
		Constants.MSGS = english ? Constants.MSGS_EN : Constants.MSGS_PL;
	}
}
