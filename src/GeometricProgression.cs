/*
 * Closed forms for a geometric progression's sum of n terms and its n-th term; a q of 1 gives 0/0,
 * NaN, in GetAmount.
 */
using UnityEngine;
class GeometricProgression
{
    public static float GetAmount(float b1, float q, float n)
    {
        //b1*(q^n - 1)/(q - 1)
        return b1 * (Mathf.Pow(q, n) - 1) / (q - 1);
    }

    public static float GetElementValue (float b1, float q, float n)
    {
        //b1*q^(n-1)
        return b1 * Mathf.Pow(q, n - 1);
    }
}
