namespace Lean.Localization
{
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.Serialization;

	/// <summary>This is the base class for all localized components.</summary>
	public abstract class LeanLocalizedBehaviour : MonoBehaviour
	{
		[Tooltip("The name of the phrase we want to use for this localized component")]
		[LeanPhraseName]
		[SerializeField]
		[FormerlySerializedAs("PhraseName")]
		private string phraseName;

		/// <summary>Called with the translation found for the current phrase name, or null.</summary>
		public abstract void UpdateTranslation(LeanTranslation translation);

		/// <summary>The current value of the PhraseName field. Setting this allows you to change the translation.</summary>
		public string PhraseName { set { if (value != phraseName) { phraseName = value; UpdateLocalization(); } } get { return phraseName; } }

		/// <summary>If you manually changed the PhraseName field, you need to call this method to update the translation.</summary>
		public void UpdateLocalization()
		{
			// GetTranslation is given the phrase name as it stands; a null result sends the
			// override to its fallback.
			UpdateTranslation(LeanLocalization.GetTranslation(phraseName));
		}

		protected virtual void OnEnable()
		{
			LeanLocalization.OnLocalizationChanged += UpdateLocalization;

			// Applies the current language straight away, so a component enabled after a language
			// change still shows the right text.
			UpdateLocalization();
		}

		protected virtual void OnDisable()
		{
			// Unsubscribes so a disabled or destroyed component is not called back on the next
			// language change.
			LeanLocalization.OnLocalizationChanged -= UpdateLocalization;
		}
	}
}
