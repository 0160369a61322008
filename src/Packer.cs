/*
 * Quantises two, three or four values in 0..1 into 12, 8 or 6 bits each, packs them into one
 * 24-bit integer and returns it as a float, which holds integers of that size exactly.
 */
using UnityEngine;

public static class Packer
{
    public static float ToFloat(float x, float y, float z, float w)
    {
        x = x < 0 ? 0 : x > 1 ? 1 : x;   // is clamp
        y = y < 0 ? 0 : y > 1 ? 1 : y;
        z = z < 0 ? 0 : z > 1 ? 1 : z;
        w = w < 0 ? 0 : w > 1 ? 1 : w;
        // Example: w=1 gives 63<<18, and x=0.5 gives FloorToInt(31.5)=31 in the low six bits.
        return (Mathf.FloorToInt(w * 63) << (6 + 6 + 6)) +
               (Mathf.FloorToInt(z * 63) << (6 + 6)) +
               (Mathf.FloorToInt(y * 63) << 6) +
               (Mathf.FloorToInt(x * 63));
    }

    public static float ToFloat(Vector4 factor)
    {
        // The Clamp01 calls repeat the clamping already done by the four-argument overload.
        return ToFloat(Mathf.Clamp01(factor.x), Mathf.Clamp01(factor.y), Mathf.Clamp01(factor.z), Mathf.Clamp01(factor.w));
    }

    public static float ToFloat(float x, float y, float z)
    {
        x = x < 0 ? 0 : x > 1 ? 1 : x;  // is clamp
        y = y < 0 ? 0 : y > 1 ? 1 : y;
        z = z < 0 ? 0 : z > 1 ? 1 : z;
        return (Mathf.FloorToInt(z * 255) << (8 + 8)) +
               (Mathf.FloorToInt(y * 255) << 8) +
               Mathf.FloorToInt(x * 255);
    }

    public static float ToFloat(float x, float y)
    {
        x = x < 0 ? 0 : x > 1 ? 1 : x;  // is clamp
        y = y < 0 ? 0 : y > 1 ? 1 : y;
        return (Mathf.FloorToInt(y * 4095) << 12) +
               Mathf.FloorToInt(x * 4095);
    }
}
