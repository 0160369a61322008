/*
 * Each frame, sweeps a capsule from the tracked object's previous position to beyond its current
 * one and raises OnDetectEvent for every LevelContentObj found among a hit collider's parents.
 */
using System.Collections.Generic;
using MusicRacer.LevelModules.LevelContents;
using UnityEngine;

namespace MusicRacer.LevelModules
{
	public class TrackContentDetector : LevelContentDetector
	{
        public CoordinatesAnchor.CoordsTr coordsTr;
        public LayerMask mask;
        public float radius = 1.0f;

        MathUtilsUnity.Vector3d lastPos;
        bool hasLastPos;

        List<LevelContentObj> toInvoke = new List<LevelContentObj>();

        protected override void Update()
        {
            base.Update();

            if (coordsTr == null || coordsTr.Coords == null)
                return;

            // On the first frame the previous position equals the current one, so the capsule has
            // zero length.
            if (!hasLastPos)
            {
                lastPos = coordsTr.PosInCoords;
                hasLastPos = true;
            }
            // Must run before lastPos is updated so the sweep covers this frame's movement.
            TestCapsulePoint();

            lastPos = coordsTr.PosInCoords;
        }

        void TestCapsulePoint()
        {
            var actualPos = coordsTr.PosInCoords;
            Vector3 startPos = coordsTr.Coords.CoordsPosToScene(lastPos);
            Vector3 endPos = coordsTr.Coords.CoordsPosToScene(actualPos);
            // Both ends are shifted by this detector's offset from the tracked transform, which
            // centres the capsule on the detector.
            startPos += transform.position - coordsTr.Tr.position;
            endPos += transform.position - coordsTr.Tr.position;

            var deltaPos = endPos - startPos;

            // The sweep is extended ahead by this frame's movement; for example, a move from z 0
            // to z 5 tests from 0 to 10.
            endPos += deltaPos;

            var collidersFound = Physics.OverlapCapsule(startPos, endPos, radius, mask, QueryTriggerInteraction.Collide);
            for (int i = 0; i < collidersFound.Length; i++)
            {
                // An object with several hit colliders is reported once per collider.
                LevelContentObj obj = collidersFound[i].GetComponentInParent<LevelContentObj>();
                if (obj != null)
                    toInvoke.Add(obj);
            }

            for (int i = 0; i < toInvoke.Count; i++)
                Invoke_OnDetect(toInvoke[i]);
                
            toInvoke.Clear();
        }
    }
}
