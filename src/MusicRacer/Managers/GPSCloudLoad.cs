using System;
using UnityEngine;

namespace MusicRacer.Managers
{
    /// <summary>
    /// Raises OnLoadingEndEvent, but LoadFromCloud has an empty body and the event is never raised
    /// here.
    /// </summary>
    public class GPSCloudLoad
    {
        private string filename = "music_racer_save";

        public event Action<string> OnLoadingEndEvent;

        public void SetFilename(string filename)
        {
            this.filename = filename;
        }

        public void LoadFromCloud()
        {

        }
    }
}
