namespace Lean.Localization
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>This component allows you to automatically replace the attached Image's sprite with localized versions.</summary>
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Image))]
	public class LeanLocalizedImage : LeanLocalizedBehaviour
	{
		/// <summary>If PhraseName couldn't be found, this sprite will be used</summary>
		[Tooltip("If PhraseName couldn't be found, this sprite will be used")]
		public Sprite FallbackSprite;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var image = GetComponent<Image>();

			// A translation without a Sprite object gets the fallback sprite.
			if (translation != null && translation.Object is Sprite)
			{
				image.sprite = translation.Object as Sprite;
			}
			else
			{
				image.sprite = FallbackSprite;
			}
		}

		protected virtual void Awake()
		{
			// With no fallback assigned, the sprite set in the editor becomes the fallback,
			// captured before any translation replaces it.
			if (FallbackSprite == null)
			{
				var image = GetComponent<Image>();

				FallbackSprite = image.sprite;
			}
		}
	}
}
