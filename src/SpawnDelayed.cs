/*
 * Spawns prefab at this object's position and rotation under parent every spawnDelay seconds.
 */
using UnityEngine;

public class SpawnDelayed : MonoBehaviour
{

    public Transform prefab;
    public float spawnDelay;
    public Transform parent;

    private float timer = 0f;

    void Update()
    {

        timer += Time.deltaTime;

        if (timer >= spawnDelay)
        {
            // Resetting to zero drops any overshoot, so at most one spawn happens per frame.
            timer = 0f;
            Instantiate(prefab, transform.position, transform.rotation, parent);
        }

    }

}
