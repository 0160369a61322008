// Stand-in for the ad SDK's ExampleAd: logs the ads shown; a rewarded video pays its callback on the next frame.
using System;
using UnityEngine;

public class ExampleAd : MonoBehaviour
{
    private static ExampleAd current;

    public static ExampleAd instance
    {
        get
        {
            if (current == null)
            {
                var go = new GameObject("ExampleAd");
                DontDestroyOnLoad(go);
                current = go.AddComponent<ExampleAd>();
            }
            return current;
        }
    }

    private void Awake()
    {
        current = this;
    }

    public void Showinter()
    {
        Debug.Log("ExampleAd: interstitial shown");
    }

    public void ShowReward(Action onRewarded)
    {
        Debug.Log("ExampleAd: rewarded video watched");
        if (onRewarded != null)
        {
            Engine.Post(onRewarded);
        }
    }
}
