using System;
using MusicRacer.LevelModules;
using SoundUtils;

namespace MusicRacer.Characters
{
    /// <summary>
    /// The player's car. Codename is the shop item name its colours are saved under.
    /// </summary>
    public class SplineCar : SplineRacer
    {
        public string Codename;
        public AudioPlayer audioPlayer;

        public ISplineBuilder SplineBuilder { get; set; }

        public void SetSlideOffset(float offset)
        {
            throw new NotImplementedException();
        }
    }
}
