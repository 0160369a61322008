/*
 * Widens a Cinemachine virtual camera's field of view toward hugeFOV while the scene camera moves
 * fast, and eases it back to defaultFOV otherwise, taking speed from the frame-to-frame position
 * change.
 */
using UnityEngine;
using Cinemachine;

[RequireComponent(typeof(CinemachineVirtualCamera))]
public class CameraFOV : MonoBehaviour
{
    [SerializeField] float speedOfFOVChange = 5;
    [SerializeField] float speedToChangeFov = 40;
    [SerializeField] public float defaultFOV = 60;
    [SerializeField] public float hugeFOV = 90;
    private Transform cam;
    Vector3 lastPosition;
    CinemachineVirtualCamera virtualCamera;
    private void Awake()
    {
        cam = FindObjectOfType<Camera>().transform;
        lastPosition = cam.position;
        virtualCamera = GetComponent<CinemachineVirtualCamera>();
    }
    private void Update()
    {
        // Distance moved this frame over deltaTime, in units per second.
        float speed = Vector3.Distance(cam.position, lastPosition) / Time.deltaTime;
        lastPosition = cam.position;

        if (speed >= speedToChangeFov)
        {
            // Lerping by deltaTime times speedOfFOVChange closes a fraction of the gap each frame,
            // about 8% at 60 fps with the default 5, so the lens eases rather than snaps.
            virtualCamera.m_Lens.FieldOfView = Mathf.Lerp(virtualCamera.m_Lens.FieldOfView, hugeFOV, Time.deltaTime * speedOfFOVChange);
        }
        else
        {
            virtualCamera.m_Lens.FieldOfView = Mathf.Lerp(virtualCamera.m_Lens.FieldOfView, defaultFOV, Time.deltaTime * speedOfFOVChange);
        }
    }
}
