/*
 * Averages per-frame FPS samples over a window of frames and returns the last rounded average. All
 * state is static and shared by every caller.
 */
#pragma warning disable 0219 // var is assigned but its value is never used
#pragma warning disable 0162
#pragma warning disable 0414
#region fields

using System.Collections.Generic;

using UnityEngine;

#endregion

#region methods

public static class StFPS
{
    #region Methods

    static float fpsB;
    static int fps;
    static List<float> fpsBuffer = new List<float>();

    public static int Counter(int frameUpdate, float deltaTime)
    {
        var curFB = fpsBuffer.Count;

        // The buffer fills to frameUpdate+1 samples: frameUpdate 10 averages 11 frames, and the
        // method returns 0 until the first window closes.
        if (curFB <= frameUpdate) fpsBuffer.Add(1f / deltaTime);
        else
        {
            for (int i = 0; i < curFB; i++) fpsB += fpsBuffer[i];
            List<float> newList = new List<float>();
            // The current frame's sample starts the next window instead of joining the averaged
            // one.
            newList.Add(1f / deltaTime);
            fpsBuffer = newList;
            fpsB = fpsB / curFB;

            fps = Mathf.RoundToInt(fpsB);
            fpsB = 0f;
        }

        return fps;
    }

    #endregion
}

#endregion
