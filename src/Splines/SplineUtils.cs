using MathUtilsUnity;
using System;
using UnityEngine;

namespace Splines
{
    public class SplineUtils
    {
        /// <summary>
        /// Gets cubic spline
        /// </summary>
        /// <param name="t">How close is point to p1 [0.0; 1.0]</param>
        public static Vector3d GetCubicSpline(double t, ref Vector3d p0, ref Vector3d p1, ref Vector3d p2, ref Vector3d p3)
        {
            Vector3d a = 2 * p1;
            Vector3d b = p2 - p0;
            Vector3d c = 2 * p0 - 5 * p1 + 4 * p2 - p3;
            Vector3d d = -p0 + 3 * p1 - 3 * p2 + p3;
            // Catmull-Rom segment between p1 and p2 in polynomial form: t = 0 returns p1 and t = 1
            // returns p2, since 0.5 * (2p1 + (p2 - p0) + c + d) reduces to p2.
            return 0.5 * (a + (b * t) + (t * t * c) + (t * t * t * d));
        }
        /// <summary>
        /// Gets cubic spline sampling by input t
        /// </summary>
        /// <param name="arr">Control points</param>
        /// <param name="t">[0.0; 1.0]</param>
        public static Vector3d GetCubicSmooth(Vector3d[] arr, double t)
        {
            var count = arr.Length;
            // The segment index is clamped to [0, count - 2], so arrays need at least 2 points;
            // t = 0 gives the first point and t = 1 the last.
            var I = Mathf.Clamp(Mathd.FloorToInt(t * (count - 1)), 0, count - 2);
            var j1 = Mathf.Clamp(I - 1, 0, count - 1);
            var j2 = Mathf.Clamp(I, 0, count - 1);
            var j3 = Mathf.Clamp(I + 1, 0, count - 1);
            var j4 = Mathf.Clamp(I + 2, 0, count - 1);
            // Uniform parameterisation: control point j sits at t = j / (count - 1); for 11
            // points, j2 = 3 gives t1 = 0.3 and t2 = 0.4.
            var t1 = (double)j2 / (count - 1);
            var t2 = (double)j3 / (count - 1);
            return GetCubicSpline((t - t1) / (t2 - t1), ref arr[j1], ref arr[j2], ref arr[j3], ref arr[j4]);
        }
        /// <summary>
        /// Returns time t_j_next calculated with current t_j time
        /// next point v_j_next by distance
        /// </summary>
        /// <param name="t">Current point's time</param>
        public static double GetCatmulRomTime(
            double t,
            ref Vector3d p0,
            ref Vector3d p1)
        {
            double distSquare = Math.Pow((p1.x - p0.x), 2) +
                                Math.Pow((p1.y - p0.y), 2) +
                                Math.Pow((p1.z - p0.z), 2);

            // The square root of the square root of the squared distance is the square root of the
            // distance.
            return Math.Pow(Math.Pow(distSquare, 0.5), 0.5) + t;
        }
        /// <summary>
        /// Gets catmull-rom spline
        /// </summary>
        /// <param name="t_targ">[0.0; 1.0] (1.0 looks to the last pair v_k, v_k+1)</param>
        public static Vector3d GetCatmulRomSmooth(double t_targ, Vector3d[] points, double[] times)
        {
            var n = points.Length;
            var t = t_targ * (n - 1);

            // [1, n-3]
            var start = Mathd.Clamp((int)(t_targ * (n - 1)), 1, n - 3);
            var j0 = Mathd.Clamp(start - 1, 0, n - 4);
            var j1 = Mathd.Clamp(start + 1, 2, n - 2);
            var j2 = Mathd.Clamp(start + 2, 3, n - 1);
            var t0 = times[j0];
            var t1 = times[start];
            var t2 = times[j1];
            // The sample point is placed inside [t1, t2] using the fractional part of the uniform
            // position, read from the precomputed times before the knots below are recomputed.
            var tj = Mathd.Lerp(t1, t2, t - start);
            Vector3d P0 = points[j0], P1 = points[start],
                     P2 = points[j1], P3 = points[j2];

            // The knots are rebuilt from t0 here, so values in times other than j0, start and j1
            // are not read; only the tj mapping uses them.
            t1 = GetCatmulRomTime(t0, ref P0, ref P1);
            t2 = GetCatmulRomTime(t1, ref P1, ref P2);
            var t3 = GetCatmulRomTime(t2, ref P2, ref P3);

            var lPosT1 = t2 - tj;
            var lPosT2 = t3 - tj;
            var lPosT3 = tj - t1;

            Vector3d L10 = Vector3d.SumMulMul(ref P0, t1 - tj, ref P1, tj - t0, 1.0 / (t1 - t0));
            Vector3d L11 = Vector3d.SumMulMul(ref P1, lPosT1, ref P2, lPosT3, 1.0 / (t2 - t1));
            Vector3d L12 = Vector3d.SumMulMul(ref P2, lPosT2, ref P3, tj - t2, 1.0 / (t3 - t2));

            Vector3d L20 = Vector3d.SumMulMul(ref L10, lPosT1, ref L11, tj - t0, 1.0 / (t2 - t0));
            Vector3d L21 = Vector3d.SumMulMul(ref L11, lPosT2, ref L12, lPosT3, 1.0 / (t3 - t1));

            Vector3d L30 = Vector3d.SumMulMul(ref L20, lPosT1, ref L21, lPosT3, 1.0 / (t2 - t1));

            // Coincident control points give zero knot spacing and a division by zero; the NaN
            // result is replaced with the segment start point.
            if (double.IsNaN(L30.x) || double.IsNaN(L30.y) || double.IsNaN(L30.z)) 
            {
                return P1;
            }
            return L30;
        }

        /// <summary>
        /// times[0] is not written and is the caller's base value; both arrays need at least
        /// times.Length entries.
        /// </summary>
        public static void CalculateCatmulRomTimes(Vector3d[] points, double[] times)
        {
            for (int i = 1; i < times.Length; i++)
            {
                times[i] = GetCatmulRomTime(times[i - 1], ref points[i - 1], ref points[i]);
            }
        }
    }
}
