/*
 * Each frame, if the canvas has no world camera, assigns the first Camera found and sets plane
 * distance to 0.5.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class SetCanvasCamera : MonoBehaviour
{

    private Canvas canvas;

    private void Awake()
    {
        canvas = GetComponent<Canvas>();
    }

    private void Update()
    {
        if (canvas.worldCamera == null)
        {
            canvas.worldCamera = FindObjectOfType<Camera>();
            canvas.planeDistance = 0.5f;
        }
    }
}
