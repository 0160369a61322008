/*
 * A localized Text component that fills format placeholders in the translated or fallback text
 * with Args through string.Format. SetArg grows the array as needed and refreshes the text only
 * when something changed.
 */
namespace Lean.Localization
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>This component allows you to automatically replace the attached Text's content with localized versions.</summary>
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Text))]
	public class LeanLocalizedTextArgs : LeanLocalizedBehaviour
	{
		/// <summary>If PhraseName couldn't be found, this text will be used</summary>
		[Tooltip("If PhraseName couldn't be found, this text will be used")]
		public string FallbackText;

		/// <summary>
		/// Not serialized, so the args exist only at runtime and are lost when the object is
		/// reloaded.
		/// </summary>
		[NonSerialized]
		public object[] Args;

		/// <summary>
		/// Negative indexes are ignored. Example: with Args null, SetArg(x, 2) makes a three-slot
		/// array, leaves slots 0 and 1 null, stores x in slot 2 and refreshes.
		/// </summary>
		public void SetArg(object arg, int index)
		{
			if (index >= 0)
			{
				var changed = false;

				if (Args == null)
				{
					Args    = new object[index + 1];
					changed = true;
				}
				else
				if (index >= Args.Length)
				{
					Array.Resize(ref Args, index + 1);

					changed = true;
				}

				// This is a reference comparison, so equal boxed values that are distinct objects
				// still count as a change.
				if (Args[index] != arg)
				{
					Args[index] = arg;
					changed     = true;
				}

				if (changed == true)
				{
					UpdateLocalization();
				}
			}
		}

		public override void UpdateTranslation(LeanTranslation translation)
		{
			var text = GetComponent<Text>();

			if (translation != null)
			{
				if (Args != null)
				{
					text.text = string.Format(translation.Text, Args);
				}
				else
				{
					text.text = translation.Text;
				}
			}
			else
			{
				if (Args != null)
				{
					text.text = string.Format(FallbackText, Args);
				}
				else
				{
					text.text = FallbackText;
				}
			}
		}

		/// <summary>
		/// An empty fallback is taken from the Text's content at Awake, so the scene's text acts as
		/// the default.
		/// </summary>
		protected virtual void Awake()
		{
			if (string.IsNullOrEmpty(FallbackText) == true)
			{
				var text = GetComponent<Text>();

				FallbackText = text.text;
			}
		}
	}
}
