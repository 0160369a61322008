/*
 * Initialises Tracking.Instance once, at Start, with two fixed strings.
 */
using UnityEngine;

public class reyvInit : MonoBehaviour {
    // Use this for initialization
    void Start()

    {
        Tracking.Instance.init("YOUR_TRACKING_APP_KEY","toutiao");
        
    }

   
}
