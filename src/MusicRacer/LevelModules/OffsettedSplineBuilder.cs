/*
 * GeneratePoints must run before any getter. It fills the control points, their Catmull-Rom times,
 * a frame for each point and evenly sampled high-resolution lists. GetPoint follows the smooth
 * curve through those times, while the frame getters blend neighbouring stored frames linearly by
 * t. The seed is a hash of the loudness array.
 */
using System;
using System.Collections.Generic;
using MathUtilsUnity;
using Splines;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// Builds the road from the smoothed loudness: one point per pointStep windows, evenly spaced
    /// in time. Each point is offset from a straight line along z: forward by a step that grows
    /// with the loudness, up by the loudness and sideways by a loudness-scaled sway.
    /// </summary>
    public class OffsettedSplineBuilder : MonoBehaviour, ISplineBuilder
    {
        [SerializeField] int pointStep = 2;
        [SerializeField] int hiresMul = 4;
        [SerializeField] double stepLen = 3;
        [SerializeField] double stepLenAmp = 3;
        [SerializeField] double heightAmp = 60;
        [SerializeField] double swayAmp = 40;
        [SerializeField] double swayPeriod = 300;

        private int seed;
        private double[] times;

        public Vector3d[] Points { get; private set; }
        public Vector3d[] Normals { get; private set; }
        public Vector3d[] Tangents { get; private set; }
        public Vector3d[] Bitangents { get; private set; }
        public List<Vector3d> Points_hires { get; private set; }
        public List<Vector3d> Normals_hires { get; private set; }
        public List<Vector3d> Tangents_hires { get; private set; }

        public void GeneratePoints(float[] amplitudes)
        {
            seed = ArrayUtils.GetHash(amplitudes);
            // At least four points are made even for short input, with indices then clamped to the
            // last amplitude, so the array must not be empty. Example: 10 amplitudes with
            // pointStep 2 give 5 points, using amplitudes 0, 2, 4, 6 and 8.
            int count = Math.Max(amplitudes.Length / pointStep, 4);
            Points = new Vector3d[count];
            double z = 0;
            for (int i = 0; i < count; i++)
            {
                double a = amplitudes[Math.Min(i * pointStep, amplitudes.Length - 1)];
                // Example: with a = 0.5 at i = 0, x = 0 because the sine is zero, y = 30 and z =
                // 0. The next point sits 3 + 1.5 = 4.5 further along z. The sway completes one
                // sine cycle every swayPeriod points.
                Points[i] = new Vector3d(swayAmp * a * Math.Sin(2 * Math.PI * i / swayPeriod), heightAmp * a, z);
                z += stepLen + stepLenAmp * a;
            }
            times = new double[count];
            SplineUtils.CalculateCatmulRomTimes(Points, times);

            Normals = new Vector3d[count];
            Tangents = new Vector3d[count];
            Bitangents = new Vector3d[count];
            for (int i = 0; i < count; i++)
            {
                // Direction from the previous point to the next, one-sided at the ends. Bitangents
                // therefore holds the road's forward direction.
                Bitangents[i] = (Points[Math.Min(i + 1, count - 1)] - Points[Math.Max(i - 1, 0)]).Normalized;
                Frame(Bitangents[i], out Tangents[i], out Normals[i]);
            }

            // Example: 5 points with hiresMul 4 give 17 samples at t = 0, 1/16, … 1.
            int hiresCount = (count - 1) * hiresMul + 1;
            Points_hires = new List<Vector3d>(hiresCount);
            Normals_hires = new List<Vector3d>(hiresCount);
            Tangents_hires = new List<Vector3d>(hiresCount);
            for (int i = 0; i < hiresCount; i++)
            {
                double t = (double)i / (hiresCount - 1);
                Points_hires.Add(GetPoint(t));
                Normals_hires.Add(GetNormal(t));
                Tangents_hires.Add(GetTangent(t));
            }
        }

        public int GetSeed()
        {
            return seed;
        }

        public Vector3d GetPoint(double t)
        {
            return SplineUtils.GetCatmulRomSmooth(t, Points, times);
        }

        public Vector3d GetNormal(double t)
        {
            return Lerp(Normals, t);
        }

        public Vector3d GetTangent(double t)
        {
            return Lerp(Tangents, t);
        }

        public Vector3d GetBitangent(double t)
        {
            return Lerp(Bitangents, t);
        }

        /// <summary>
        /// Sideways and up axes for a forward direction, with no roll.
        /// </summary>
        private static void Frame(Vector3d forward, out Vector3d tangent, out Vector3d normal)
        {
            // Tangent is the horizontal perpendicular of forward, and normal is forward × tangent.
            // Forward (0,0,1) gives tangent (1,0,0) and normal (0,1,0), while a vertical forward
            // gives zero vectors.
            tangent = new Vector3d(forward.z, 0, -forward.x).Normalized;
            normal = new Vector3d(
                forward.y * tangent.z - forward.z * tangent.y,
                forward.z * tangent.x - forward.x * tangent.z,
                forward.x * tangent.y - forward.y * tangent.x);
        }

        private static Vector3d Lerp(Vector3d[] arr, double t)
        {
            double pos = Math.Clamp(t, 0, 1) * (arr.Length - 1);
            // The index is capped at Length − 2, so t = 1 yields the last entry with f = 1. For 5
            // entries, t = 0.6 gives pos 2.4, blending entries 2 and 3 by 0.4. The blend is
            // renormalized because mixing unit vectors shortens them.
            int i = Math.Min((int)pos, arr.Length - 2);
            double f = pos - i;
            return (arr[i] * (1 - f) + arr[i + 1] * f).Normalized;
        }
    }
}
