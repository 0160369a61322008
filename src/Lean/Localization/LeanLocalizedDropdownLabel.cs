namespace Lean.Localization
{
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;

	/// <summary>This component will allow you to update a UI Text component using the text of the Dropdowns current caption.</summary>
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Text))]
	public class LeanLocalizedDropdownLabel : LeanLocalizedBehaviour
	{
		/// <summary>The text we want to show.</summary>
		public string fallbackText;

		/// <summary>The Text component this text will be applied to.</summary>
		public Text text;

		public override void UpdateTranslation(LeanTranslation translation)
		{
			if (drop != null)
			{
				// The dropdown's current option caption is used as the phrase name, not
				// PhraseName, so the translation argument is ignored.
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
		}

		private Dropdown drop;

		private void Awake()
		{
			drop = GetComponentInParent<Dropdown>();
			text = GetComponent<Text>();

			// Setting PhraseName only triggers an update when the caption differs, so
			// UpdateTranslation is called again to refresh either way.
			drop.onValueChanged.AddListener((index) =>
			{
				PhraseName = drop.options[drop.value].text;
				UpdateTranslation(null);
			});

			StartCoroutine(UpdateLabelDelayed());
		}

		private System.Collections.IEnumerator UpdateLabelDelayed()
		{
			// Waits briefly in real time, ignoring the time scale, before reading the caption, so
			// the dropdown has its options and value set.
			yield return new WaitForSecondsRealtime(0.1f);

			PhraseName = drop.options[drop.value].text;
			UpdateTranslation(null);
		}
	}
}
