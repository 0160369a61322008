using UnityEngine;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// Builds the mesh of a lane's road segments.
    /// </summary>
    public class TrackMeshCreator : MonoBehaviour
    {
    }
}
