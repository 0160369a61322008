/*
 * Sets the field of view of a Cinemachine camera and a CameraFOV to one of two values, depending
 * on the saved orientation. It reapplies them whenever the static orientation event fires and on
 * every enable.
 */
using UnityEngine;
using Cinemachine;

public class VirtualCameraControlByOrientation : MonoBehaviour
{

    public float landscape_FieldOfView = 40;
    public float portrait_FieldOfView = 75;

    public CinemachineVirtualCamera virtualCamera;
    public CameraFOV fov;

    void Awake()
    {
        // The event is static, so the handler is removed again in OnDestroy.
        UIUtils.CanvasPositionByOrientation.OnOrientationChanged += OrientationChanged;
    }

    void OnDestroy()
    {
        UIUtils.CanvasPositionByOrientation.OnOrientationChanged -= OrientationChanged;
    }
    void OnEnable()
    {
        OrientationChanged();
    }

    public void ortation()
    {
        // Unity's overloaded == reports a destroyed component as null, so a late call does
        // nothing.
        if (this == null)
        {
            return;
        }

        SetPortrait();
    }

    public void OrientationChanged()
    {
        if (this == null)
        {
            return;
        }

        // A missing "Orientation" key counts as 1, which means portrait; any other value selects
        // landscape.
        if (PlayerPrefs.GetInt("Orientation", 1) == 1)
        {
            SetPortrait();
        }
        else
        {
            SetLandscape();
        }
    }

    private void SetLandscape()
    {
        if (fov != null)
        {
            fov.defaultFOV = landscape_FieldOfView;                  //change fov on different canvas orientations
            // hugeFOV is 1.5 times the base value, so 40 gives 60.
            fov.hugeFOV = landscape_FieldOfView * 1.5f;
        }
        if (virtualCamera != null)
            virtualCamera.m_Lens.FieldOfView = landscape_FieldOfView;
    }

    private void SetPortrait()
    {
        if(fov!=null)
        {
            fov.defaultFOV = portrait_FieldOfView;                  //change fov on different canvas orientations
            // With the default of 75 this gives 112.5.
            fov.hugeFOV = portrait_FieldOfView * 1.5f;
        }

        if (virtualCamera != null)
            virtualCamera.m_Lens.FieldOfView = portrait_FieldOfView;
    }

}
