/*
 * Holds a named phrase with one translation per language. FindTranslation returns the first entry
 * whose Language matches exactly, or null. AddTranslation returns that entry, or appends a new
 * one, so repeated calls for one language add no duplicates.
 */
namespace Lean.Localization
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>This class stores a phrase name, and a list of translations for it.</summary>
	[Serializable]
	public class LeanPhrase
	{
		public string               Name;
		public List<LeanTranslation> Translations = new List<LeanTranslation>();

		public LeanTranslation FindTranslation(string language)
		{
			return Translations.Find(t => t.Language == language);
		}

		public LeanTranslation AddTranslation(string language)
		{
			var translation = FindTranslation(language);

			if (translation == null)
			{
				translation = new LeanTranslation();

				translation.Language = language;

				Translations.Add(translation);
			}

			return translation;
		}
	}
}
