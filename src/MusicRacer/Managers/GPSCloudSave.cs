using System;
using UnityEngine;

namespace MusicRacer.Managers
{
    /// <summary>
    /// Holds a filename and data, but SaveToCloud has an empty body and OnSavingEndEvent is never
    /// raised.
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
        }
    }
}
