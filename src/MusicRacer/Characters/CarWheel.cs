using MathUtilsUnity;

using UnityEngine;

namespace MusicRacer.Characters
{
    public class CarWheel : MonoBehaviour
    {
        [SerializeField] Vector3 rotationAxis;

        public SplineCar Car { get; set; }
        public float Radius { get; set; }
        
        private Vector3d lastPos;

        private void Update()
        {
            if (Car != null)
            {
                // Speed is distance per frame divided by frame time, floored at 0.02 s. The first
                // frame measures from the origin.
                Vector3d _posDiff = (Car.CoordsGoComponent.PosInCoords - lastPos) / Mathf.Max(0.02f, Time.deltaTime);
                float _magnitude = (float)_posDiff.Magnitude;
                // Angle is the speed times the same floored time, so the frame's distance, over
                // radius, turned into degrees for AngleAxis. A zero Radius gives infinity.
                float _angle = _magnitude * Mathf.Max(0.02f, Time.deltaTime) / Radius * Mathf.Rad2Deg;
                transform.localRotation *= Quaternion.AngleAxis(_angle, rotationAxis);

                lastPos = Car.CoordsGoComponent.PosInCoords;
            }
        }
    }
}
