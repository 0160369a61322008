namespace Lean.Localization
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>This component allows you to automatically replace the attached Text's font with localized versions.</summary>
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Text))]
	public class LeanLocalizedTextFont : LeanLocalizedBehaviour
	{
		/// <summary>If PhraseName couldn't be found, this font will be used</summary>
		[Tooltip("If PhraseName couldn't be found, this font will be used")]
		public Font FallbackFont;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var text = GetComponent<Text>();

			// A translation without a Font object gets the fallback font.
			if (translation != null && translation.Object is Font)
			{
				text.font = translation.Object as Font;
			}
			else
			{
				text.font = FallbackFont;
			}
		}

		protected virtual void Awake()
		{
			// Keeps the editor-assigned font as the fallback before translations replace it.
			if (FallbackFont == null)
			{
				var text = GetComponent<Text>();

				FallbackFont = text.font;
			}
		}
	}
}
