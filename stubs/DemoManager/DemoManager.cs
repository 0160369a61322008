// Stand-in for the asset demo's DemoManager: keeps as many ball objects as asked.
using System.Collections.Generic;
using UnityEngine;

public class DemoManager : MonoBehaviour
{
    private static DemoManager current;
    private readonly List<GameObject> balls = new List<GameObject>();

    public static DemoManager instance
    {
        get
        {
            if (current == null)
            {
                current = new GameObject("DemoManager").AddComponent<DemoManager>();
            }
            return current;
        }
    }

    private void Awake()
    {
        current = this;
    }

    public void UpdateBalls(int count)
    {
        while (balls.Count < count)
        {
            var ball = new GameObject("Ball " + balls.Count);
            ball.transform.SetParent(transform, false);
            balls.Add(ball);
        }
        while (balls.Count > count)
        {
            Destroy(balls[balls.Count - 1]);
            balls.RemoveAt(balls.Count - 1);
        }
    }
}
