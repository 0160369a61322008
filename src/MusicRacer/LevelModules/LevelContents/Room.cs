/*
 * Level room with an authored size. DestroyRoom only moves it to y -9999999 in anchor coordinates
 * and leaves the object alive.
 */
using MathUtilsUnity;

using MusicRacer.Characters;

using UnityEngine;

namespace MusicRacer.LevelModules.LevelContents
{
    public class Room : LevelContentObj
    {
        public Vector3 size;

        public void DestroyRoom(SplineRacer character)
        {
            coordsGoComponent.PosInCoords = new Vector3d(0, -9999999f, 0);
        }
    }
}
