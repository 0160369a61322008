/*
 * Keeps a floating origin, where scene position equals coordinate position plus a shared offset.
 * When the observer's scene position drifts past a distance limit, the offset is shifted to pull
 * the scene back toward the origin. Callers poll CheckObserverPos, and subscribers to
 * OnCoordsTranslated reapply their stored positions with the new offset.
 */
using MathUtilsUnity;
using System;
using UnityEngine;

namespace CoordinatesAnchor
{
    public class CoordsSystem
    {



        #region Events

        public event Action OnCoordsTranslated;

        #endregion

        #region Coords
        private Transform _Observer;
        public Transform Observer
        {
            get { return _Observer; }
            set { _Observer = value; }
        }
        private Vector3d _Offset;
        public Vector3d Offset => _Offset;
        #endregion

        private float maxDistance;

        public bool UseX { get; set; }
        public bool UseY { get; set; }
        public bool UseZ { get; set; }

        /// <summary>
        /// A non-positive limit is replaced by 3000 and logged, so the magnitude check always has a
        /// positive bound.
        /// </summary>
        public CoordsSystem(float maxDistance, bool useX = true, bool useY = true, bool useZ = true)
        {
            this.maxDistance = maxDistance;
            if (maxDistance <= 0)
            {
                this.maxDistance = 3000;
                DebugOnScreen.Debuger.LogError("Trying to create Coords with zero distance threshold");
            }
            _Offset = default(Vector3d);
            UseX = useX;
            UseY = useY;
            UseZ = useZ;
        }

        public Vector3 CoordsPosToScene(Vector3d posInCoords)
        {
            return posInCoords + _Offset;
        }

        public void CheckObserverPos()
        {
            if (_Observer != null)
                CheckObserverPos(_Observer.position);
        }

        private void CheckObserverPos(Vector3 trPos)
        {
            if (!UseX) trPos.x = 0;
            if (!UseY) trPos.y = 0;
            if (!UseZ) trPos.z = 0;

            // Example: limit 3000 and observer at (3500.7, 0, 10.2) gives compensate (3500, 0,
            // 10), and the offset drops by that amount. Axes that are switched off count as zero
            // in both the check and the shift.
            if (trPos.magnitude > maxDistance)
            {
                Vector3d compensate = Vector3d.Floor(trPos);
                _Offset -= compensate;
                OnCoordsTranslated?.Invoke();
            }

        }
    }
}
