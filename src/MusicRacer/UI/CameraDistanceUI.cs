/*
 * Shows and adjusts a camera distance kept in PlayerPrefs under "CameraDistance", default 1.
 * Refresh runs on every enable and ChangeValue steps from the current value. Both go through
 * SetValue, which clamps, saves and updates the label.
 */
using System;
using MusicRacer.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI
{
    public class CameraDistanceUI : SettingsElemUI
    {
        [SerializeField] private Text valueText;
        float currValue;

        public override void Refresh()
        {
            base.Refresh();
            currValue = PlayerPrefs.GetFloat("CameraDistance", 1);
            SetValue(currValue);
        }

        public void ChangeValue(float delta)
        {
            SetValue(currValue + delta);
        }

        private void OnEnable()
        {
            Refresh();
        }

        void SetValue(float f)
        {
            // The value is clamped to 1–3: from 2.8, ChangeValue(0.5) gives 3.3, which is stored
            // as 3 and shown as "3".
            currValue = Mathf.Clamp(f, 1f, 3f);
            SaveState save = new SaveState();
            save.SavestateFloat("CameraDistance", currValue);
            PlayerPrefs.SetFloat("CameraDistance", currValue);
            PlayerPrefs.Save();
            UpdateLabel();
        }

        void UpdateLabel()
        {
            valueText.text = Math.Round(currValue, 1).ToString();
        }
    }
}
