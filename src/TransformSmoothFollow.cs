using UnityEngine;

/// <summary>
/// Eases the position toward the target picked from a list.
/// </summary>
public class TransformSmoothFollow : MonoBehaviour
{
    [SerializeField] private Transform[] targets;
    [SerializeField] private float speed = 10f;

    private Transform target;

    public void SetTargetFromList(int index)
    {
        target = targets[index];
    }

    private void Update()
    {
        if (target != null)
            transform.position = Vector3.Lerp(transform.position, target.position, speed * Time.unscaledDeltaTime);
    }
}
