using System;
using CoordinatesAnchor;
using MusicRacer.Effects;
using MusicRacer.LevelModules;
using MusicRacer.Logic;
using SoundUtils;
using UnityEngine;

namespace MusicRacer.Characters
{
    /// <summary>
    /// A racer that rides the spline in step with the music and slides sideways between
    /// slideMin and slideMax.
    /// </summary>
    public class SplineRacer : CharacterBase
    {
        public float slideMin;
        public float slideMax;
        public float slideLen;
        public Transform modelContainer;

        [SerializeField] private CoordsTr coordsGoComponent;
        [SerializeField] private LevelContentDetector contentDetector;
        [SerializeField] private DisplaceEffect displaceEffect;

        public CoordsTr CoordsGoComponent => coordsGoComponent;
        public LevelContentDetector ContentDetector => contentDetector;
        public DisplaceEffect DisplaceEffectObj => displaceEffect;
        public SpectrumFlow SpectrumFlowComponent { get; set; }
        public LevelContentManager ContentManager { get; set; }

        public void Init(MusicalLevelLogic levelLogic, ISplineBuilder splineBuilder, AudioPlayer audioPlayer)
        {
            throw new NotImplementedException();
        }
    }
}
