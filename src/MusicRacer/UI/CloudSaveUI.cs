/*
 * Runs cloud save and cloud load of player data while a spinner is shown. Each call builds a fresh
 * GPSCloudSave or GPSCloudLoad, so completion handlers do not pile up on one object. Each handler
 * turns the spinner off when the operation ends.
 */
using MusicRacer.Managers;
using MusicRacer.PlayerInfo;
using UnityEngine;

namespace MusicRacer.UI
{
    public class CloudSaveUI : SettingsElemUI
    {
        [SerializeField] private UIUtils.CanvasGroupASetter loaderSpinner;
        [SerializeField] private GameObject buttons;

        public void SaveToCloud()
        {
            GPSCloudSave gPSCloudSave = new GPSCloudSave();
            loaderSpinner.state = true;
            gPSCloudSave.OnSavingEndEvent += result =>
            {
                loaderSpinner.state = false;
            };
            gPSCloudSave.SetDataToSave(PlayerStorage.GetSerializedData());
            gPSCloudSave.SaveToCloud();
        }

        public void LoadFromCloud()
        {
            GPSCloudLoad gPSCloudLoad = new GPSCloudLoad();
            loaderSpinner.state = true;
            gPSCloudLoad.OnLoadingEndEvent += data =>
            {
                // The loaded data replaces PlayerStorage.CurrData as a whole before the spinner is
                // turned off.
                PlayerStorage.CurrData = PlayerStorage.GetDeserializedData(data);
                loaderSpinner.state = false;
            };
            gPSCloudLoad.LoadFromCloud();
        }

        private void OnEnable()
        {
            // Each enable snaps the spinner hidden and shows the buttons only if the connection
            // test passes; the connection is checked only here.
            loaderSpinner.ToMinNow();
            loaderSpinner.state = false;
            CheckInternet();
        }

        void CheckInternet()
        {
            if (InternetReachability.TestConnection())
            {
                buttons.SetActive(true);
            }
            else
            {
                buttons.SetActive(false);
            }
        }
    }
}
