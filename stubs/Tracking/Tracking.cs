// Stand-in for the Reyun TrackingIO analytics SDK: logs what reaches it.
using UnityEngine;

public class Tracking
{
    public static Tracking Instance { get; } = new Tracking();

    public void init(string appKey, string channel)
    {
        Debug.Log("Tracking init: appKey " + appKey + ", channel " + channel);
    }
}
