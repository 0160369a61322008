using UnityEngine;

public class Rotation : MonoBehaviour
{
    public float rot = 1;

    // Update is called once per frame
    void Update()
    {
        // Turns rot degrees per second about the local up axis.
        transform.Rotate(Vector3.up, rot * Time.deltaTime);
    }
}
