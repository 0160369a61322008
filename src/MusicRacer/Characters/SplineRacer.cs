using CoordinatesAnchor;
using MusicRacer.Effects;
using MusicRacer.LevelModules;
using MusicRacer.LevelModules.LevelContents;
using MusicRacer.Logic;
using SoundUtils;
using UnityEngine;

namespace MusicRacer.Characters
{
    /// <summary>
    /// A racer that rides the spline in step with the music and slides sideways between
    /// slideMin and slideMax. It carries the level's coordinates observer along with it.
    /// </summary>
    public class SplineRacer : CharacterBase
    {
        public float slideMin;
        public float slideMax;
        public float slideLen;
        public float slideSpeed = 12f;
        public Transform modelContainer;
        public AudioPlayer audioPlayer;

        [SerializeField] private CoordsTr coordsGoComponent;
        [SerializeField] private LevelContentDetector contentDetector;
        [SerializeField] private DisplaceEffect displaceEffect;

        private float slideOffset;
        private float slideTarget;

        public CoordsTr CoordsGoComponent => coordsGoComponent;
        public LevelContentDetector ContentDetector => contentDetector;
        public DisplaceEffect DisplaceEffectObj => displaceEffect;
        public SpectrumFlow SpectrumFlowComponent { get; set; }
        public LevelContentManager ContentManager { get; set; }
        public ISplineBuilder SplineBuilder { get; set; }

        public void Init(MusicalLevelLogic levelLogic, ISplineBuilder splineBuilder, AudioPlayer audioPlayer)
        {
            LevelLogic = levelLogic;
            SplineBuilder = splineBuilder;
            this.audioPlayer = audioPlayer;
            contentDetector.ContentManager = ContentManager;
            contentDetector.OnDetectEvent += OnDetected;
            levelLogic.CoordsObserverTr.Coords = levelLogic.Coords;
            Ride();
        }

        /// <summary>
        /// The sideways offset the racer slides to, kept within slideMin..slideMax.
        /// </summary>
        public void SetSlideOffset(float offset)
        {
            slideTarget = Mathf.Clamp(offset, slideMin, slideMax);
        }

        private void Update()
        {
            if (SplineBuilder == null)
                return;
            slideOffset = Mathf.Lerp(slideOffset, slideTarget, Mathf.Min(1f, slideSpeed * Time.deltaTime));
            Ride();
            displaceEffect.UpdateSpectrum(SpectrumFlowComponent.spectrum_sum);
        }

        /// <summary>
        /// Stands on the spline at the song's time, slid sideways by the current offset.
        /// </summary>
        private void Ride()
        {
            double t = audioPlayer.Time_sec_smooth / audioPlayer.Length_sec;
            coordsGoComponent.PosInCoords = SplineBuilder.GetPoint(t) + SplineBuilder.GetTangent(t) * slideOffset;
            coordsGoComponent.RotationInCoords = Quaternion.LookRotation(SplineBuilder.GetBitangent(t), SplineBuilder.GetNormal(t));
            LevelLogic.CoordsObserverTr.PosInCoords = coordsGoComponent.PosInCoords;
        }

        private void OnDetected(LevelContentObj obj)
        {
            if (obj is Pillar)
                displaceEffect.Blow();
        }
    }
}
