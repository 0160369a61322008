/*
 * Binds a toggle to "VibrationOn". Unlike the other toggles, a missing key reads as 1, so
 * vibration starts on, and the Invoke in Refresh saves that 1 to a new SaveState and to
 * PlayerPrefs.
 */
using Lean.Localization;
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class VibrationUI : SettingsElemUI
    {
        [SerializeField] private Toggle toggle;

        public override void Refresh()
        {
            base.Refresh();
            bool isOn = PlayerPrefs.GetInt("VibrationOn", 1) == 1;
            toggle.isOn = isOn;
            toggle.onValueChanged.Invoke(isOn);
        }

        void Start()
        {
            toggle.onValueChanged.AddListener(OnValueChanged);

            Refresh();
        }

        void OnValueChanged(bool state)
        {
            SaveState save = new SaveState();
            save.SavestateInt("VibrationOn", state ? 1 : 0);
            PlayerPrefs.SetInt("VibrationOn", state ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
