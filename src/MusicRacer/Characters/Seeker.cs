using CoordinatesAnchor;
using MusicRacer.Logic;
using UnityEngine;

namespace MusicRacer.Characters
{
    /// <summary>
    /// Follows the coordinates of the hints ahead of the racer: it rides the spline
    /// leadTime_sec ahead of the song.
    /// </summary>
    public class Seeker : MonoBehaviour
    {
        public CoordsTr coordsTr;
        public float leadTime_sec = 2f;

        private void Update()
        {
            MusicalLevelLogic logic = MusicalLevelLogic.instance;
            if (logic.Character == null)
                return;
            var player = logic.AudioPlayerObj;
            double t = (player.Time_sec_smooth + leadTime_sec) / player.Length_sec;
            coordsTr.PosInCoords = logic.SplineBuilder.GetPoint(t);
            coordsTr.RotationInCoords = Quaternion.LookRotation(logic.SplineBuilder.GetBitangent(t), logic.SplineBuilder.GetNormal(t));
        }
    }
}
