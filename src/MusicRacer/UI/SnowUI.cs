/*
 * Binds a toggle to the PlayerPrefs int "SnowOn", where 1 is on and a missing key reads as off.
 * Refresh pushes the stored state to the toggle and invokes the listener, which saves it to a new
 * SaveState and to PlayerPrefs.
 */
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class SnowUI : SettingsElemUI
    {
        [SerializeField] private Toggle toggle;

        public override void Refresh()
        {
            base.Refresh();
            bool isOn = PlayerPrefs.GetInt("SnowOn", 0) == 1;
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
            save.SavestateInt("SnowOn", state ? 1 : 0);
            PlayerPrefs.SetInt("SnowOn", state ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
