/*
 * Binds a toggle to "SoundFXOn", where a missing key reads as off, and saves each change to a new
 * SaveState and to PlayerPrefs.
 */
using Lean.Localization;
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    /// <summary>
    /// Sound effects toggle stored under "SoundFXOn", 1 meaning on.
    /// </summary>
    public class SoundEffectsUI : SettingsElemUI
    {
        [SerializeField] private Toggle toggle;

        public override void Refresh()
        {
            base.Refresh();
            bool isOn = PlayerPrefs.GetInt("SoundFXOn", 0) == 1;
            toggle.isOn = isOn;
            toggle.onValueChanged.Invoke(isOn);
        }

        void Start()
        {
            toggle.onValueChanged.AddListener(OnValueChanged);

            Refresh();
            // After Refresh the toggle is forced off; if it was on, this fires the listener and
            // stores 0. The object is then deactivated, so after Start the stored value is 0
            // either way.
            toggle.isOn = false;
            this.gameObject.SetActive(false);
        }

        void OnValueChanged(bool state)
        {
            SaveState save = new SaveState();
            save.SavestateInt("SoundFXOn", state ? 1 : 0);
            PlayerPrefs.SetInt("SoundFXOn", state ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
