// Stand-in for UnityEngine's Random: a seeded System.Random behind Unity's static API.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// This never returns 1, as NextDouble excludes it, whereas Unity's Random.value may return
        /// 1.
        /// </summary>
        public static float value => (float)rng.NextDouble();

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float a = Range(0f, 2f * Mathf.PI);
                float r = System.MathF.Sqrt(1f - z * z);
                return new Vector3(r * System.MathF.Cos(a), r * System.MathF.Sin(a), z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * System.MathF.Cbrt(value);

        public static Quaternion rotationUniform
        {
            get
            {
                float u = value, v = Range(0f, 2f * Mathf.PI), w = Range(0f, 2f * Mathf.PI);
                float a = System.MathF.Sqrt(1f - u), b = System.MathF.Sqrt(u);
                return new Quaternion(a * System.MathF.Sin(v), a * System.MathF.Cos(v), b * System.MathF.Sin(w), b * System.MathF.Cos(w));
            }
        }
    }
}
