namespace Lean.Localization
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>This component allows you to automatically replace the attached Text's content with localized versions.</summary>
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Text))]
	public class LeanLocalizedText : LeanLocalizedBehaviour
	{
		/// <summary>If PhraseName couldn't be found, this text will be used</summary>
		[Tooltip("If PhraseName couldn't be found, this text will be used")]
		public string FallbackText;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var text = GetComponent<Text>();

			if (translation != null)
			{
				// A null translation text gives the Text an empty display.
				text.text = translation.Text;
			}
			else
			{
				text.text = FallbackText;
			}
		}

		protected virtual void Awake()
		{
			// An empty fallback counts as unset, so the text typed in the editor is kept as the
			// fallback before being replaced.
			if (string.IsNullOrEmpty(FallbackText) == true)
			{
				var text = GetComponent<Text>();

				FallbackText = text.text;
			}
		}
	}
}
