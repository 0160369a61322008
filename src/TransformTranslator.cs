/*
 * ToMax and ToMin pick a target local position, and from Awake, which starts that target at the
 * current position, Update eases the object toward it every frame.
 */
using UnityEngine;

/// <summary>
/// Eases the local position toward min or max.
/// </summary>
public class TransformTranslator : MonoBehaviour
{
    [SerializeField] private Vector3 min;
    [SerializeField] private Vector3 max;
    [SerializeField] private float speed = 10f;

    private Vector3 target;

    public void ToMax()
    {
        target = max;
    }

    public void ToMin()
    {
        target = min;
    }

    private void Awake()
    {
        target = transform.localPosition;
    }

    private void Update()
    {
        // Lerp clamps its factor at 1, so once speed times the frame's unscaled time reaches 1,
        // the object snaps straight to the target.
        transform.localPosition = Vector3.Lerp(transform.localPosition, target, speed * Time.unscaledDeltaTime);
    }
}
