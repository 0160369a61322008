/*
 * Places a transform in a CoordsSystem's space: it stores a double-precision coordinate position
 * and writes its scene position as that position plus the system's offset. It listens to the
 * system's translation event and reapplies the stored position when the offset changes, so it
 * stays put in coordinate space while the scene shifts.
 */
using MathUtilsUnity;
using System;
using UnityEngine;

namespace CoordinatesAnchor
{
    public class CoordsTr : MonoBehaviour, ICoordsObj
    {
        protected CoordsSystem _coords;
        public virtual CoordsSystem Coords
        {
            get
            {
                return _coords;
            }
            // The old system is unsubscribed before the new one is subscribed, so the handler is
            // attached to at most one system.
            set
            {
                if (_coords != null)
                    _coords.OnCoordsTranslated -= OnCoordsTranslated;
                _coords = value;
                if (_coords != null)
                    _coords.OnCoordsTranslated += OnCoordsTranslated;
            }
        }
        protected Vector3d _posInCoords;
        public virtual Vector3d PosInCoords
        {
            get
            {
                return _posInCoords;
            }
            // The transform is written only after Awake has cached Tr, and by then Coords must be
            // assigned because its Offset is read here.
            set
            {
                _posInCoords = value;
                if (Tr != null)
                    Tr.position = _posInCoords + Coords.Offset;
            }
        }
        public virtual Quaternion RotationInCoords
        {
            get
            {
                if (Tr != null)
                    return Tr.rotation;
                else
                    return Quaternion.identity;
            }
            set
            {
                if (Tr != null)
                    Tr.rotation = value;
            }
        }
        protected virtual void OnCoordsTranslated()
        {
            PosInCoords = _posInCoords;
        }

        private Transform _tr;
        public Transform Tr
        {
            get
            {
                try
                {
                    if (_tr != null)
                        return _tr;
                    else
                        return null;
                }
                catch(Exception e)
                {
                    DebugOnScreen.Debuger.LogError(e);
                    return null;
                }
            }
        }
        protected virtual void Awake()
        {
            _tr = transform;
           
        }

        /// <summary>
        /// Clearing Coords detaches the handler, so a destroyed object gets no later translation
        /// calls.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Coords = null;
        }
    }
}
