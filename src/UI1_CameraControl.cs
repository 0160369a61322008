/*
 * Show activates ui_camera and makes it copy main_camera's field of view every frame; Hide stops
 * the copying and deactivates it.
 */
using UnityEngine;

public class UI1_CameraControl : MonoBehaviour
{

    public static UI1_CameraControl instance;

    public Camera ui_camera;
    public Camera main_camera;

    private bool updateinfo;

    void Awake()
    {
        // Each Awake overwrites instance, so the last one wins.
        instance = this;
    }

    public void Update()
    {
        if (updateinfo)
        {
            ui_camera.fieldOfView = main_camera.fieldOfView;
        }
    }

    public void Show()
    {
        updateinfo = true;
        ui_camera.gameObject.SetActive(true);
    }

    public void Hide()
    {
        updateinfo = false;
        ui_camera.gameObject.SetActive(false);
    }

}
