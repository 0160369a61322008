using System;
using System.Collections.Generic;
using MathUtilsUnity;
using UnityEngine;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// A spline builder whose curve is offset from the base track.
    /// </summary>
    public class OffsettedSplineBuilder : MonoBehaviour, ISplineBuilder
    {
        public Vector3d[] Points { get; private set; }
        public Vector3d[] Normals { get; private set; }
        public Vector3d[] Tangents { get; private set; }
        public Vector3d[] Bitangents { get; private set; }
        public List<Vector3d> Points_hires { get; private set; }
        public List<Vector3d> Normals_hires { get; private set; }
        public List<Vector3d> Tangents_hires { get; private set; }

        public void GeneratePoints(float[] amplitudes)
        {
            throw new NotImplementedException();
        }

        public int GetSeed()
        {
            throw new NotImplementedException();
        }

        public Vector3d GetPoint(double t)
        {
            throw new NotImplementedException();
        }

        public Vector3d GetNormal(double t)
        {
            throw new NotImplementedException();
        }

        public Vector3d GetTangent(double t)
        {
            throw new NotImplementedException();
        }

        public Vector3d GetBitangent(double t)
        {
            throw new NotImplementedException();
        }
    }
}
