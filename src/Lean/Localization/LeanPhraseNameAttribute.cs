namespace Lean.Localization
{
	using UnityEngine;

	/// <summary>Marks a string field as holding a phrase name.</summary>
	public class LeanPhraseNameAttribute : PropertyAttribute
	{
	}
}
