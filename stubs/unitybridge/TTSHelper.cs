// Replacement of TTSHelper from the Android helper library com.galdanex.unitybridge: the game
// speaks from recorded clips, so this only keeps the language and tells the machine's.
using System.Globalization;
using UnityEngine;

namespace com.galdanex.unitybridge
{
	public static class TTSHelper
	{
		public static string language;

		public static void initializeTTSEngine(AndroidJavaObject activity, string language) {
			TTSHelper.language = language;
		}

		// The machine's current UI language, in two letters.
		public static string getCurrentLanguage() {
			return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		}
	}
}
