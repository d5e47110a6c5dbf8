/*
 * GetText looks up a key in the current language, and ChoseLang cycles en, ru, en; the static
 * index persists across instances.
 */
using UnityEngine;

namespace SmartLocalization
{
	public class Localisation : MonoBehaviour {
		public static Localisation instance;
		static string[] langs = { "en", "ru" };
		static int lang;

		void Awake()
		{
			instance = this;
		}

		public string GetText(string key)
		{
			return LanguageManager.Instance.GetTextValue (key);
		}

		public void ChoseLang()
		{
			lang = (lang + 1) % langs.Length;
			LanguageManager.Instance.ChangeLanguage (langs [lang]);
		}
	}
}
