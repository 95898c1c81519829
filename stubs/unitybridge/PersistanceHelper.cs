// Replacement of PersistanceHelper from the Android helper library com.galdanex.unitybridge: keys
// and values kept in one file, data.json, in the folder that UNITYBRIDGE_DATA names (by default
// the user's local application-data folder), so players survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace com.galdanex.unitybridge
{
	public static class PersistanceHelper
	{
		private static string file;
		private static Dictionary<string, string> values;

		public static void init(AndroidJavaObject activity) {
			string folder = Environment.GetEnvironmentVariable("UNITYBRIDGE_DATA");
			if (string.IsNullOrEmpty(folder)) {
				folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unitybridge");
			}
			Directory.CreateDirectory(folder);
			file = Path.Combine(folder, "data.json");
			values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}

		// An empty string for a missing key.
		public static string get(string key) {
			string value;
			return values.TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void store(string key, string value) {
			values[key] = value;
			File.WriteAllText(file, JsonSerializer.Serialize(values));
		}

		public static void catchException(string text) {
			Console.Error.WriteLine("Recorded exception: " + text);
		}
	}
}
