using System;

namespace MathUtilsUnity
{
    /// <summary>
    /// Mathf's helpers for doubles.
    /// </summary>
    public static class Mathd
    {
        public static int FloorToInt(double d) => (int)Math.Floor(d);

        public static int CeilToInt(double d) => (int)Math.Ceiling(d);

        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        /// <summary>
        /// t is clamped to [0, 1].
        /// </summary>
        public static double Lerp(double a, double b, double t) => a + (b - a) * Math.Clamp(t, 0, 1);

        /// <summary>
        /// Goes from 0 up to length and back as t grows.
        /// </summary>
        public static double PingPong(double t, double length)
        {
            double r = t - Math.Floor(t / (length * 2)) * length * 2;
            return length - Math.Abs(r - length);
        }
    }
}
