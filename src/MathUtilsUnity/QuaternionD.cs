using System;

namespace MathUtilsUnity
{
    /// <summary>
    /// A double-precision rotation.
    /// </summary>
    public struct QuaternionD
    {
        public double x;
        public double y;
        public double z;
        public double w;

        public QuaternionD(double x, double y, double z, double w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// The angle is in radians.
        /// </summary>
        public static QuaternionD AngleAxis(double angle, Vector3d axis)
        {
            Vector3d u = axis.Normalized * Math.Sin(angle / 2);
            return new QuaternionD(u.x, u.y, u.z, Math.Cos(angle / 2));
        }

        public static Vector3d operator *(QuaternionD q, Vector3d v)
        {
            // v + 2w(u x v) + 2u x (u x v), with u the vector part of q
            double cx = q.y * v.z - q.z * v.y;
            double cy = q.z * v.x - q.x * v.z;
            double cz = q.x * v.y - q.y * v.x;
            return new Vector3d(
                v.x + 2 * (q.w * cx + q.y * cz - q.z * cy),
                v.y + 2 * (q.w * cy + q.z * cx - q.x * cz),
                v.z + 2 * (q.w * cz + q.x * cy - q.y * cx));
        }
    }
}
