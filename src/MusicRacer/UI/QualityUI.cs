/*
 * Maps the "QualityCurrent" string, default "QualityHigh", to four dropdown entries from high to
 * minimal. Both Refresh and each change pass the name and the index to QualityManager.SetQuality.
 * This class writes nothing to PlayerPrefs itself.
 */
using Lean.Localization;
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class QualityUI : SettingsElemUI
    {
        [SerializeField] private Dropdown dropdown;

        public override void Refresh()
        {
            base.Refresh();
            string quality = PlayerPrefs.GetString("QualityCurrent", "QualityHigh");
            int index = 0;

            if(quality == "QualityHigh")
                index = 0;
            else if(quality == "QualityMedium")
                index = 1;
            else if(quality == "QualityLow")
                index = 2;
            else if(quality == "QualityMinimal")
                index = 3;
            
            // Refresh does not call Invoke; SetQuality runs directly here, and assigning value
            // below fires OnValueChanged only when the index changes, so SetQuality can run twice.
            // An unknown name keeps index 0 but is passed on unchanged.
            QualityManager.SetQuality(quality, index);
            dropdown.value = index;

        }

        void Start()
        {
            dropdown.onValueChanged.AddListener(OnValueChanged);

            Refresh();
        }

        void OnValueChanged(int index)
        {
            string quality = null;
            
            if(index == 0)
                quality = "QualityHigh";
            else if(index == 1)
                quality = "QualityMedium";
            else if(index == 2)
                quality = "QualityLow";
            else if(index == 3)
                quality = "QualityMinimal";

            QualityManager.SetQuality(quality, index);
        }
    }
}
