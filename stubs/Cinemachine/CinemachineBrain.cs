// Stand-in for Cinemachine's CinemachineBrain and CinemachineCore: the brain puts the live virtual camera's pose and lens on its Camera.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
        public Camera OutputCamera
        {
            get { return GetComponent<Camera>(); }
        }

        private void LateUpdate()
        {
            CinemachineVirtualCamera.Enabled.RemoveAll(v => v == null);
            CinemachineVirtualCamera live = null;
            foreach (var vcam in CinemachineVirtualCamera.Enabled)
            {
                if (vcam.isActiveAndEnabled && (live == null || vcam.Priority >= live.Priority))
                {
                    live = vcam;
                }
            }
            var cam = OutputCamera;
            if (live == null || cam == null)
            {
                return;
            }
            var position = live.transform.position;
            var noise = live.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            if (noise != null)
            {
                position += live.transform.rotation * noise.Offset(Time.time);
            }
            // The camera cuts at once, whereas the real brain blends when the live camera changes.
            cam.transform.position = position;
            cam.transform.rotation = live.transform.rotation;
            cam.fieldOfView = live.m_Lens.FieldOfView;
        }
    }

    public class CinemachineCore
    {
        public static CinemachineCore Instance { get; } = new CinemachineCore();

        public CinemachineBrain FindPotentialTargetBrain(CinemachineVirtualCamera vcam)
        {
            // Ignores vcam, whereas Cinemachine picks a brain whose camera's culling mask includes
            // the layer of vcam.
            return Object.FindObjectOfType<CinemachineBrain>();
        }
    }
}
