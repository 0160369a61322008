using System;
using System.Text;
using GooglePlayGames;
using UnityEngine;

namespace MusicRacer.Managers
{
    /// <summary>
    /// Stores the data under the filename in the player's saved games and raises OnSavingEndEvent
    /// with the result.
    /// </summary>
    public class GPSCloudSave
    {
        private string filename = "music_racer_save";
        private string dataToSave;

        public event Action<bool> OnSavingEndEvent;

        public void SetDataToSave(string dataToSave)
        {
            this.dataToSave = dataToSave;
        }
        public void SetFilename(string filename)
        {
            this.filename = filename;
        }

        public void SaveToCloud()
        {
            SavedGames.Save(filename, Encoding.UTF8.GetBytes(dataToSave), result => OnSavingEndEvent?.Invoke(result));
        }
    }
}
