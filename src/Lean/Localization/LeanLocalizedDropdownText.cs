namespace Lean.Localization
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>This component will allow you to update a UI Text component using the text of the Dropdowns current caption.
	/// The only difference with this component and LeanLocalizedDropdownLabel is that this component won't run any logic when OnValueChanged is called on the dropdown component.
	/// LeanLocalizedDropdownLabel will update PhraseName and call UpdateTranslation.</summary>
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Text))]
	public class LeanLocalizedDropdownText : LeanLocalizedBehaviour
	{
		/// <summary>The text we want to show.</summary>
		public string fallbackText;

		/// <summary>The Text component this text will be applied to.</summary>
		public Text text;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			// Before Start finds the dropdown there is no option to translate.
			if (drop == null)
			{
				return;
			}
			// The dropdown's current option is the phrase name; the label's own text is the
			// translation once one is applied.
			var newTranslation = LeanLocalization.GetTranslationText(drop.options[drop.value].text);

			if (newTranslation != null)
			{
				text.text = newTranslation;
			}
			else
			{
				text.text = fallbackText;
			}
		}

		private Dropdown drop;

		private void Start()
		{
			drop = GetComponentInParent<Dropdown>();

			text = GetComponent<Text>();
			// Setting PhraseName runs UpdateLocalization when it changes, translating the initial
			// caption.
			PhraseName = text.text;
		}
	}
}
