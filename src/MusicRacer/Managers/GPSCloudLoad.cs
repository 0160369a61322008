using System;
using System.Text;
using GooglePlayGames;
using UnityEngine;

namespace MusicRacer.Managers
{
    /// <summary>
    /// Reads the save under the filename from the player's saved games and raises OnLoadingEndEvent
    /// with it; nothing is raised when there is no such save.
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
            SavedGames.Load(filename, (found, data) =>
            {
                if (found)
                {
                    OnLoadingEndEvent?.Invoke(Encoding.UTF8.GetString(data));
                }
            });
        }
    }
}
