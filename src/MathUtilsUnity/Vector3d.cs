/*
 * Double-precision 3D vector with arithmetic operators and conversions to and from the engine's
 * float Vector3. Rotating by a float Quaternion converts the quaternion to QuaternionD first and
 * multiplies with that.
 */
using System;
using UnityEngine;

namespace MathUtilsUnity
{
    /// <summary>
    /// A double-precision vector for positions far from the scene origin.
    /// </summary>
    [Serializable]
    public struct Vector3d
    {
        public double x;
        public double y;
        public double z;

        public Vector3d(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3d right => new Vector3d(1, 0, 0);
        public static Vector3d forward => new Vector3d(0, 0, 1);

        public double Magnitude => Math.Sqrt(x * x + y * y + z * z);

        /// <summary>
        /// The zero vector stays zero.
        /// </summary>
        public Vector3d Normalized
        {
            get
            {
                double m = Magnitude;
                return m > 0 ? this / m : this;
            }
        }

        public static Vector3d Floor(Vector3 v)
        {
            // Floors the float components toward negative infinity, so (1.7, -0.2, 3) gives (1,
            // -1, 3).
            return new Vector3d(Math.Floor(v.x), Math.Floor(v.y), Math.Floor(v.z));
        }

        /// <summary>
        /// (a * ka + b * kb) * k
        /// </summary>
        public static Vector3d SumMulMul(ref Vector3d a, double ka, ref Vector3d b, double kb, double k)
        {
            // Example: a = (1,0,0), ka = 2, b = (0,1,0), kb = 3 and k = 0.5 give (1, 1.5, 0). The
            // ref arguments are only read.
            return new Vector3d((a.x * ka + b.x * kb) * k, (a.y * ka + b.y * kb) * k, (a.z * ka + b.z * kb) * k);
        }

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.x, -a.y, -a.z);
        public static Vector3d operator *(Vector3d a, double d) => new Vector3d(a.x * d, a.y * d, a.z * d);
        public static Vector3d operator *(double d, Vector3d a) => a * d;
        public static Vector3d operator /(Vector3d a, double d) => new Vector3d(a.x / d, a.y / d, a.z / d);

        /// <summary>
        /// Component-wise product.
        /// </summary>
        public static Vector3d operator *(Vector3d a, Vector3d b) => new Vector3d(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3d operator *(Quaternion q, Vector3d v) => new QuaternionD(q.x, q.y, q.z, q.w) * v;

        /// <summary>
        /// Implicit narrowing to float, so values far from the origin lose digits. For example,
        /// 100000.001 becomes 100000 because floats near 1e5 are about 0.008 apart.
        /// </summary>
        public static implicit operator Vector3(Vector3d v) => new Vector3((float)v.x, (float)v.y, (float)v.z);
        /// <summary>
        /// Widening float to double is exact, so converting a Vector3 and back returns the same
        /// values.
        /// </summary>
        public static explicit operator Vector3d(Vector3 v) => new Vector3d(v.x, v.y, v.z);
    }
}
