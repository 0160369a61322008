using MathUtilsUnity;
using CoordinatesAnchor;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// A wave decoration placed in the level's coordinates; it keeps level with the observer
    /// along z.
    /// </summary>
    public class Waveflow : CoordsTr
    {
        private void Update()
        {
            if (Coords != null && Coords.Observer != null)
                PosInCoords = new Vector3d(_posInCoords.x, _posInCoords.y, Coords.Observer.position.z - Coords.Offset.z);
        }
    }
}
