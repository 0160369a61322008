// Stand-in for the asset demo's DemoManager that AmountSlider drives: no scene holds the demo, so there is none and it keeps nothing.
using UnityEngine;

public class DemoManager : MonoBehaviour
{
    public static DemoManager instance { get; private set; }

    public void UpdateBalls(int count)
    {
    }
}
