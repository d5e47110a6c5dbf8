// Stand-in for the SmartLocalization asset's LanguageManager, not the real thing: reads the language
// data that ships with the game, Languages/<code>.txt beside the program, one key=value a line.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		static LanguageManager instance;
		Dictionary<string, string> texts = new Dictionary<string, string>();

		public static LanguageManager Instance {
			get {
				if (instance == null) {
					instance = new LanguageManager();
					instance.ChangeLanguage("en");
				}
				return instance;
			}
		}

		public void ChangeLanguage(string languageCode)
		{
			string path = Path.Combine(System.AppContext.BaseDirectory, "Languages", languageCode + ".txt");
			if (!File.Exists(path)) {
				Debug.LogError("LanguageManager: no language " + languageCode);
				return;
			}
			texts.Clear();
			foreach (string line in File.ReadAllLines(path)) {
				int i = line.IndexOf('=');
				if (i > 0)
					texts[line.Substring(0, i)] = line.Substring(i + 1);
			}
		}

		public string GetTextValue(string key)
		{
			string v;
			return texts.TryGetValue(key, out v) ? v : null;
		}
	}
}
