/*
 * Maps the stored "ControlCurrent" scheme (taps, swipe or tilt) to a dropdown and back, and falls
 * back to taps for missing or unknown values. Besides saving the scheme, a change the player makes
 * while "TutorialsCount" is at or below 0 sets that count to 1. The initChange flag keeps the
 * calls from Refresh from doing so.
 */
using Lean.Localization;
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class ControlUI : SettingsElemUI
    {
        [SerializeField] private Dropdown dropdown;
        /// <summary>
        /// True while Refresh sets the dropdown, so its calls are told apart from a player's choice.
        /// </summary>
        bool initChange = true;

        public override void Refresh()
        {
            base.Refresh();

            string control = PlayerPrefs.GetString("ControlCurrent", "ControlTaps");

            int index = 0;

            switch (control)
            {
                case "ControlTaps":
                    index = 0;
                    break;
                case "ControlSwipe":
                    index = 1;
                    break;
                case "ControlTilt":
                    index = 2;
                    break;
                default:
                    index = 0;
                    break;
            }

            // Assigning value calls OnValueChanged when the index differs, and that call clears
            // initChange, so the flag is raised again before Invoke.
            initChange = true;
            dropdown.value = index;

            // This call too goes through OnValueChanged with initChange true.
            initChange = true;
            dropdown.onValueChanged.Invoke(index);
        }

        void Start()
        {
            dropdown.onValueChanged.AddListener(OnValueChanged);

            Refresh();
        }

        void OnValueChanged(int index)
        {
            string control = null;

            switch (index)
            {
                case 0:
                    control = "ControlTaps";
                    break;
                case 1:
                    control = "ControlSwipe";
                    break;
                case 2:
                    control = "ControlTilt";
                    break;
                default:
                    control = "ControlTaps";
                    break;
            }

            SaveState save = new SaveState();
            // The count defaults to 4 when the key is missing. Example: with a count of 0 and the
            // player picking swipe, "TutorialsCount" becomes 1 and "ControlCurrent" becomes
            // "ControlSwipe".
            if(!initChange && PlayerPrefs.GetInt("TutorialsCount", 4) <= 0) {
                save.SavestateInt("TutorialsCount", 1);
                PlayerPrefs.SetInt("TutorialsCount", 1);
            }
            save.SavestateString("ControlCurrent", control);
            PlayerPrefs.SetString("ControlCurrent", control);
            PlayerPrefs.Save();
            // The flag is cleared after each call, so later calls count as the player's own.
            initChange = false;
        }
    }
}
