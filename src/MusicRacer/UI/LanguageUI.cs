/*
 * Binds a dropdown to LeanLocalization.CurrentLanguage through two switch tables: name to index in
 * Refresh, and index to name in OnValueChanged. Both tables must list the eight languages in the
 * same order, or picking one entry would set a different language. This class writes nothing to
 * PlayerPrefs, and the choice goes only to CurrentLanguage.
 */
using Lean.Localization;
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class LanguageUI : SettingsElemUI
    {
        [SerializeField] private Dropdown dropdown;

        public override void Refresh()
        {
            base.Refresh();

            string language = LeanLocalization.CurrentLanguage;

            // A current language outside the eight keeps index 0, and the Invoke below then sets
            // CurrentLanguage to "English".
            int index = 0;

            switch (language)
            {
                case "English":
                    index = 0;
                    break;
                case "Russian":
                    index = 1;
                    break;
                case "German":
                    index = 2;
                    break;
                case "French":
                    index = 3;
                    break;
                case "Thai":
                    index = 4;
                    break;
                case "Chinese":
                    index = 5;
                    break;
                case "Spanish":
                    index = 6;
                    break;
                case "Portuguese":
                    index = 7;
                    break;
            }

            dropdown.value = index;

            // Writes the mapped name back, so a listed language is set again unchanged.
            dropdown.onValueChanged.Invoke(index);
        }

        void Start()
        {
            dropdown.onValueChanged.AddListener(OnValueChanged);

            Refresh();
        }

        void OnValueChanged(int index)
        {
            string language = null;

            // The indices follow the table in Refresh: 0 is English and 7 is Portuguese.
            switch (index)
            {
                case 0:
                    language = "English";
                    break;
                case 1:
                    language = "Russian";
                    break;
                case 2:
                    language = "German";
                    break;
                case 3:
                    language = "French";
                    break;
                case 4:
                    language = "Thai";
                    break;
                case 5:
                    language = "Chinese";
                    break;
                case 6:
                    language = "Spanish";
                    break;
                case 7:
                    language = "Portuguese";
                    break;
            }

            LeanLocalization.CurrentLanguage = language;
        }
    }
}
