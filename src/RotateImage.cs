/*
 * Spins the RectTransform around its z axis at speed degrees per second; for example, 10 gives one
 * full turn in 36 seconds.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class RotateImage : MonoBehaviour
{

    public float speed = 10;

    private RectTransform _transform;

    void Awake()
    {
        _transform = GetComponent<RectTransform>();
    }

    void Update()
    {

        _transform.Rotate(0, 0, speed * Time.deltaTime);

    }

}
