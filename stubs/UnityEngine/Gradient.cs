// Stand-in for UnityEngine's Gradient: colour and alpha keys blended linearly.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        /// <summary>
        /// Keys are always blended linearly here, though Unity's Gradient can also be set to fixed
        /// mode, which holds each key's colour without blending.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color c = Blend(colorKeys, time, k => k.time, k => k.color, Color.Lerp);
            c.a = Blend(alphaKeys, time, k => k.time, k => k.alpha, Mathf.Lerp);
            return c;
        }

        static TV Blend<TK, TV>(TK[] keys, float time, Func<TK, float> at, Func<TK, TV> val, Func<TV, TV, float, TV> lerp)
        {
            if (time <= at(keys[0]))
            {
                return val(keys[0]);
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= at(keys[i]))
                {
                    float span = at(keys[i]) - at(keys[i - 1]);
                    return lerp(val(keys[i - 1]), val(keys[i]), span > 0f ? (time - at(keys[i - 1])) / span : 1f);
                }
            }
            return val(keys[keys.Length - 1]);
        }
    }
}
