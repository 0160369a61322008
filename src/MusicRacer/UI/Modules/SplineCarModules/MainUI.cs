/*
 * Keeps the in-race HUD up to date. Start sets the track name once, and every frame the progress
 * bar and the score and combo labels are refreshed from the audio player and the judge. Cinematic
 * mode hides the whole HUD, and Free mode hides the score and combo blocks.
 */
using MusicRacer.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace MusicRacer.UI.Modules.SplineCarModules
{
    public class MainUI : MonoBehaviour
    {
        [SerializeField]
        private SplineCarUIModule module;

        [SerializeField]
        private Text scoresLabel;

        [SerializeField]
        private Text comboLabel;

        /// <summary>
        /// The white and black labels receive the same track name.
        /// </summary>
        [SerializeField]
        private Text whiteInfoLabel;

        [SerializeField]
        private Text blackInfoLabel;

        [SerializeField]
        private RectTransform progressContainer;

        [SerializeField]
        private RectTransform whiteProgressImage;

        [SerializeField]
        private GameObject scoresGo;

        [SerializeField]
        private GameObject comboGo;

        [SerializeField]
        private Text countdown;

        private SoundUtils.AudioTrackInfo trackInfo;

        void Start()
        {
            // The object is deactivated in Cinematic mode, but the rest of Start still fills in
            // the track labels.
            if (module.SplineCarObj.LevelLogic.GameMode == "LevelMode_Cinematic")
            {
                gameObject.SetActive(false);
            }
            trackInfo = module.SplineCarObj.LevelLogic.State.trackInfo;

            var trackName = trackInfo.artist + " - " + trackInfo.title;
            whiteInfoLabel.text = trackName;
            blackInfoLabel.text = trackName;

            if (module.SplineCarObj.LevelLogic.GameMode == "LevelMode_Free")
            {
                scoresGo.gameObject.SetActive(false);
                comboGo.gameObject.SetActive(false);
            }
        }

        void Update()
        {
            UpdateProgressImage();
            UpdateScores();
            UpdateCombo();
        }

        private void UpdateProgressImage()
        {
            // Fraction of the track played times the container width; e.g. 60 s of 240 s in a
            // 400-pixel container gives a 100-pixel bar.
            var trackPartPercent = (float)(module.SplineCarObj.audioPlayer.Time_sec_smooth / module.SplineCarObj.audioPlayer.Length_sec);
            var containterSize = progressContainer.rect.width;
            var value = trackPartPercent * containterSize;
            whiteProgressImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, value);
        }

        private void UpdateScores()
        {
            int scores = module.SplineCarObj.LevelLogic.Judge.Scores;
            scoresLabel.text = scores.ToString();
        }

        private void UpdateCombo()
        {
            int combo = module.SplineCarObj.LevelLogic.Judge.Combo;
            comboLabel.text = combo.ToString();
        }
    }
}
