using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the frame rate, averaged by StFPS, on its canvas.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    public static FPSCounter _instance;

    [SerializeField] private Text text;
    [SerializeField] private int frameUpdate = 30;

    private void Awake()
    {
        _instance = this;
    }

    private void Update()
    {
        text.text = StFPS.Counter(frameUpdate, Time.deltaTime).ToString();
    }
}
