namespace Lean.Localization
{
	using UnityEngine;

	/// <summary>This component allows you to automatically replace the attached SpriteRenderer's sprite with localized versions.</summary>
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(SpriteRenderer))]
	public class LeanLocalizedSpriteRenderer : LeanLocalizedBehaviour
	{
		/// <summary>If PhraseName couldn't be found, this sprite will be used</summary>
		[Tooltip("If PhraseName couldn't be found, this sprite will be used")]
		public Sprite FallbackSprite;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var spriteRenderer = GetComponent<SpriteRenderer>();

			// A translation without a Sprite object gets the fallback sprite.
			if (translation != null && translation.Object is Sprite)
			{
				spriteRenderer.sprite = translation.Object as Sprite;
			}
			else
			{
				spriteRenderer.sprite = FallbackSprite;
			}
		}

		protected virtual void Awake()
		{
			// Awake runs before OnEnable, so the original sprite is saved as the fallback before
			// the first translation overwrites it.
			if (FallbackSprite == null)
			{
				var spriteRenderer = GetComponent<SpriteRenderer>();

				FallbackSprite = spriteRenderer.sprite;
			}
		}
	}
}
