// Stand-in for Cinemachine's CinemachineBasicMultiChannelPerlin: the shake the brain adds to its virtual camera's pose.
using System;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain;

        internal Vector3 Offset(float time)
        {
            float t = time * m_FrequencyGain * 2f * MathF.PI;
            float x = 0.6f * MathF.Sin(t) + 0.4f * MathF.Sin(t * 2.71f + 1.3f);
            float y = 0.6f * MathF.Sin(t * 1.37f + 0.7f) + 0.4f * MathF.Sin(t * 3.13f + 2.1f);
            return new Vector3(x, y, 0f) * m_AmplitudeGain;
        }
    }
}
