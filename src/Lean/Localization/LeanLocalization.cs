namespace Lean.Localization
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>Holds the languages and phrases; the enabled instances together answer translation lookups.</summary>
	public class LeanLocalization : MonoBehaviour
	{
		public List<string> Languages = new List<string>();
		public List<LeanPhrase> Phrases = new List<LeanPhrase>();

		private static readonly List<LeanLocalization> instances = new List<LeanLocalization>();

		/// <summary>Raised when the current language changes.</summary>
		public static event Action OnLocalizationChanged;

		/// <summary>Kept in PlayerPrefs; English until one is chosen.</summary>
		public static string CurrentLanguage
		{
			get { return PlayerPrefs.GetString("Language", "English"); }
			set
			{
				if (value == CurrentLanguage)
					return;
				PlayerPrefs.SetString("Language", value);
				PlayerPrefs.Save();
				OnLocalizationChanged?.Invoke();
			}
		}

		/// <summary>The phrase's translation into the current language, or null.</summary>
		public static LeanTranslation GetTranslation(string phraseName)
		{
			foreach (var instance in instances)
			{
				var phrase = instance.Phrases.Find(p => p.Name == phraseName);
				var translation = phrase?.FindTranslation(CurrentLanguage);
				if (translation != null)
					return translation;
			}
			return null;
		}

		public static string GetTranslationText(string phraseName)
		{
			return GetTranslation(phraseName)?.Text;
		}

		/// <summary>Adds the language if it is not listed yet; cultures are not used.</summary>
		public void AddLanguage(string name, string[] cultures)
		{
			if (!Languages.Contains(name))
				Languages.Add(name);
		}

		private void OnEnable()
		{
			instances.Add(this);
			OnLocalizationChanged?.Invoke();
		}

		private void OnDisable()
		{
			instances.Remove(this);
		}
	}
}
