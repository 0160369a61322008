using System;
using CoordinatesAnchor;
using MathUtilsUnity;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// A decoration grid that moves along with the racer.
    /// </summary>
    public class TetraGrid : MonoBehaviour
    {
        public CoordsSystem Coords { get; set; }
        public Vector3d ObserverPositionInCoords { get; set; }

        public void Init()
        {
            throw new NotImplementedException();
        }
    }
}
