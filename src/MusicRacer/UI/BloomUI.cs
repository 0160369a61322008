/*
 * Refresh turns the stored "BloomCurrent" string into a dropdown index. OnValueChanged turns the
 * index back into a string and writes it to a new SaveState and to PlayerPrefs. Start adds the
 * listener first, so the Invoke in Refresh reaches it.
 */
using Lean.Localization;
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class BloomUI : SettingsElemUI
    {
        [SerializeField] private Dropdown dropdown;

        public override void Refresh()
        {
            base.Refresh();

            string bloom = PlayerPrefs.GetString("BloomCurrent");

            // A missing key reads as an empty string and keeps index 0, which the handler then
            // stores as "BloomHigh".
            int index = 0;

            if(bloom == "BloomHigh")
                index = 0;
            else if(bloom == "BloomLow")
               index = 1;

            dropdown.value = index;

            dropdown.onValueChanged.Invoke(index);
        }

        void Start()
        {
            dropdown.onValueChanged.AddListener(OnValueChanged);

            Refresh();
        }

        void OnValueChanged(int index)
        {
            string bloom = null;
            
            if(index == 0)
                bloom = "BloomHigh";
            else if(index == 1)
                bloom = "BloomLow";
            SaveState save = new SaveState();
            save.SavestateString("BloomCurrent", bloom);
            PlayerPrefs.SetString("BloomCurrent", bloom);
            PlayerPrefs.Save();
        }
    }
}
