namespace Lean.Localization
{
	using System;
	using UnityEngine;

	/// <summary>This class stores an image, sound, etc for a specific language.</summary>
	[Serializable]
	public class LeanTranslation
	{
		public string                    Language;
		public string                     Text;
		/// <summary>
		/// Holds the non-text asset, such as a Sprite or Font, for this language.
		/// </summary>
		public UnityEngine.Object Object;
	}
}
