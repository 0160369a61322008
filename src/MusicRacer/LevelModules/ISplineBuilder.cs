using System.Collections.Generic;
using MathUtilsUnity;

namespace MusicRacer.LevelModules
{
    /// <summary>
    /// Builds the track curve from the song's loudness. t runs from 0 (start) to 1 (end); the
    /// tangent points sideways and the bitangent forward.
    /// </summary>
    public interface ISplineBuilder
    {
        Vector3d[] Points { get; }
        Vector3d[] Normals { get; }
        Vector3d[] Tangents { get; }
        Vector3d[] Bitangents { get; }
        List<Vector3d> Points_hires { get; }
        List<Vector3d> Normals_hires { get; }
        List<Vector3d> Tangents_hires { get; }

        void GeneratePoints(float[] amplitudes);
        int GetSeed();
        Vector3d GetPoint(double t);
        Vector3d GetNormal(double t);
        Vector3d GetTangent(double t);
        Vector3d GetBitangent(double t);
    }
}
