/*
 * ToMax and ToMin only set a target, and from Awake, which starts that target at the current
 * scale, Update moves the local scale a fraction of the remaining gap every frame.
 */
using UnityEngine;

/// <summary>
/// Eases the local scale toward min or max.
/// </summary>
public class TransformScaler : MonoBehaviour
{
    [SerializeField] private Vector3 min;
    [SerializeField] private Vector3 max = Vector3.one;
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
        target = transform.localScale;
    }

    private void Update()
    {
        // Unscaled time keeps it easing while Time.timeScale is 0, and with speed 10 at 60 fps
        // each frame closes about a sixth of the gap.
        transform.localScale = Vector3.Lerp(transform.localScale, target, speed * Time.unscaledDeltaTime);
    }
}
