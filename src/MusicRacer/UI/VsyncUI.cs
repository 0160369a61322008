/*
 * Binds a toggle to "VsyncCurrent", storing 2 for on and 0 for off, and applies the same number to
 * QualitySettings.vSyncCount, where 2 syncs to every second vertical blank. Any other stored
 * value, such as 1, reads as off and is rewritten as 0 by Refresh.
 */
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class VsyncUI : SettingsElemUI
    {
        [SerializeField] private Toggle toggle;

        public override void Refresh()
        {
            base.Refresh();
            bool isOn = PlayerPrefs.GetInt("VsyncCurrent", 0) == 2;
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
            save.SavestateInt("VsyncCurrent", state ? 2 : 0);
            PlayerPrefs.SetInt("VsyncCurrent", state ? 2 : 0);
            PlayerPrefs.Save();
            QualitySettings.vSyncCount = state ? 2 : 0;
        }
    }
}
