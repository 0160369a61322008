using System;
using CoordinatesAnchor;
using MathUtilsUnity;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// A decoration grid that moves along with the racer: Init lays count x count cells around
    /// it, and it follows the observer in whole cells.
    /// </summary>
    public class TetraGrid : CoordsTr
    {
        [SerializeField] GameObject cell_prefab;
        [SerializeField] int count = 8;
        [SerializeField] float cellSize = 50f;

        public Vector3d ObserverPositionInCoords
        {
            set
            {
                PosInCoords = new Vector3d(Math.Floor(value.x / cellSize) * cellSize, 0, Math.Floor(value.z / cellSize) * cellSize);
            }
        }

        public void Init()
        {
            for (int x = 0; x < count; x++)
            {
                for (int z = 0; z < count; z++)
                {
                    GameObject cell = Instantiate(cell_prefab, transform);
                    cell.transform.localPosition = new Vector3((x - count / 2) * cellSize, 0, (z - count / 2) * cellSize);
                }
            }
            PosInCoords = default(Vector3d);
        }
    }
}
