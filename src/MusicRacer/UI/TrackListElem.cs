/*
 * Renders one row of the track list and toggles the row's track in the stored favourites, which
 * are keyed by file path with empty values.
 */
using System;
using SoundUtils;
using UnityEngine;
using UnityEngine.UI;
using UIUtils;
using MusicRacer.PlayerInfo;

namespace MusicRacer.UI
{
    public class TrackListElem : MonoBehaviour
    {
        public Button button;
        public RectTransform title_tr;
        public RectTransform artist_tr;
        public RectTransform time_tr;
        public Text title;
        public Text artist;
        public Text time;
        public ImageColorSetter favImg;

        private AudioTrackInfo _Data;
        /// <summary>
        /// Assigning Data redraws the row, so ElemInitializer needs no separate refresh.
        /// </summary>
        public AudioTrackInfo Data
        {
            get => _Data;
            set
            {
                _Data = value;
                UpdateUI();
            }
        }


        /// <summary>
        /// Saves after each toggle and redraws so the favourite image matches storage.
        /// </summary>
        public void ToggleFav()
        {
            if (IsFav())
            {
                PlayerStorage.CurrData.favTracks.Remove(_Data.path);
            }
            else
            {
                PlayerStorage.CurrData.favTracks.Add(_Data.path, "");
            }
            PlayerStorage.SaveLocal();
            UpdateUI();
        }



        public bool IsFav()
        {
            return PlayerInfo.PlayerStorage.CurrData.favTracks.ContainsKey(_Data.path); 
        }


        public void UpdateUI()
        {
            title.text = _Data.title;
            artist.text = _Data.artist;
            favImg.state = IsFav();
            var time_ms = 0;
            // time_ms is a string; 185000 gives 3:05. If it doesn't parse, the time text keeps its
            // previous value.
            if (int.TryParse(_Data.time_ms, out time_ms))
            {
                var timeSpan = TimeSpan.FromMilliseconds(time_ms);
                time.text = timeSpan.Minutes + ":" + timeSpan.Seconds.ToString("00");
            }
        }
    }
}
