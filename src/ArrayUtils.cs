using System.Threading.Tasks;
using System;

/// <summary>
/// Набор методов для работы с массивами. Внимательно! Не все из этих функций рассчитеаны на общевозможное использование и могут принимать только конкретные массивы.
/// </summary>
public static class ArrayUtils
{
    /// <summary>
    /// Mixes length and each value's bits, times 17 per value; the int wraps on overflow.
    /// </summary>
    public static int GetHash(float[] arr)
    {
        int r = arr.Length;
        for (int i = 0; i < arr.Length; i++)
        {
            r = r * 17 + arr[i].GetHashCode();
        }
        return r;
    }

    /// <summary>
    /// Smooths in place with a 5-tap kernel and 3-tap edge kernels, each summing to 1 so the
    /// overall level is kept. Needs at least 3 elements.
    /// </summary>
    public static void GaussSmooth(float[] arr, int iterations)
    {
        var oldValues = arr;
        var newValues = new float[arr.Length];

        for (var k = 0; k < iterations; k++)
        {
            // Elements 1 and length-2 take the edge element in place of their missing neighbour.
            for (int i = 1; i < arr.Length - 1; i++)
            {
                newValues[i] = oldValues[Math.Max(i - 2, 0)] * 0.06136f + oldValues[i - 1] * 0.24477f + oldValues[i] * 0.38774f + oldValues[i + 1] * 0.24477f + oldValues[Math.Min(i + 2, arr.Length - 1)] * 0.06136f;
            }
            newValues[0] = oldValues[0] * 0.5583f + oldValues[1] * 0.3524f + oldValues[2] * 0.0893f;
            int ind = arr.Length - 1;
            newValues[ind] = oldValues[ind] * 0.5583f + oldValues[ind - 1] * 0.3524f + oldValues[ind - 2] * 0.0893f;
            var tmp = oldValues;
            oldValues = newValues;
            newValues = tmp;
        }
        // After an odd number of passes the result sits in the spare buffer, so it is copied back.
        if (oldValues != arr)
            Array.Copy(oldValues, arr, arr.Length);
    }

    /// <summary>
    /// b must be at least as long as a. Each element is written by exactly one task.
    /// </summary>
    public static void Sum(float[] a, float[] b, float f0, float f1){
        Parallel.For(0, a.Length, (i) => { a[i] = a[i] * f0 + b[i] * f1; });
    }

    public static void Sum(float[] a, float[] b){
        Parallel.For(0, a.Length, (i) => { a[i] = a[i] + b[i]; });
    }

    public static void Mul(float[] a, float f){
        Parallel.For(0, a.Length, (i) => { a[i] *= f; });
    }

    public static float Average(float[] a){
        float r = 0;
        for(int i=0;i<a.Length;i++){
            r += a[i];
        }
        // An empty array gives NaN (0/0).
        r /= a.Length;
        return r;
    }
}
