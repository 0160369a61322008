/*
 * Each frame snaps this object to the target's position plus a fixed world-space offset,
 * optionally copying its rotation; the offset does not turn with the target.
 */
using UnityEngine;
public class HardFollowObject : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    [SerializeField]
    private Vector3 offset;
    private Transform _transform;
    [SerializeField]
    private bool followRotation;

    private void Awake()
    {
        _transform = transform;
    }

    private void Update()
    {
        if (followRotation)
        {
            _transform.rotation = target.rotation;
        }

        _transform.position = target.position + offset;
    }
}
