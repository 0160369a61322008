/*
 * Destroying a pillar only moves it far below the level in anchor coordinates, and the object
 * stays alive.
 */
using MathUtilsUnity;

using MusicRacer.Characters;

using UnityEngine;


namespace MusicRacer.LevelModules.LevelContents
{
    public class Pillar : LevelContentObj
    {
        public void DestroyPillar(SplineRacer character)
        {
            coordsGoComponent.PosInCoords = new Vector3d(0, -9999999f, 0);
        }
    }
}
