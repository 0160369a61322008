// Stand-in for Cinemachine's CinemachineVirtualCamera: a camera pose and lens that the brain copies onto its Camera.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        internal static readonly List<CinemachineVirtualCamera> Enabled = new List<CinemachineVirtualCamera>();

        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f };
        public int Priority = 10;

        public T GetCinemachineComponent<T>()
        {
            return GetComponent<T>();
        }

        private void OnEnable()
        {
            Enabled.Add(this);
        }

        private void OnDisable()
        {
            Enabled.Remove(this);
        }
    }
}
