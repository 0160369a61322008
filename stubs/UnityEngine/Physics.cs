// Stand-in for UnityEngine's physics: box colliders, overlap queries against their real geometry, and a rigidbody that spins under torque.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Collide }

    public enum ForceMode { Force, Acceleration, VelocityChange }

    public abstract class Collider : Component
    {
        internal abstract bool OverlapsBox(Vector3 center, Vector3 half, Quaternion rotation);

        internal abstract bool OverlapsCapsule(Vector3 a, Vector3 b, float radius);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 size { get => m_Size; set => m_Size = value; }

        /// <summary>
        /// Always the transform's position, since this stub has no center offset, unlike Unity's
        /// BoxCollider, whose center property shifts the box in local space.
        /// </summary>
        Vector3 WorldCenter => transform.position;

        Vector3 WorldHalf
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Vector3.Scale(new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z)), m_Size) * 0.5f;
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 h = WorldHalf;
                Quaternion r = transform.rotation;
                Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
                var extents = new Vector3(
                    MathF.Abs(ax.x) * h.x + MathF.Abs(ay.x) * h.y + MathF.Abs(az.x) * h.z,
                    MathF.Abs(ax.y) * h.x + MathF.Abs(ay.y) * h.y + MathF.Abs(az.y) * h.z,
                    MathF.Abs(ax.z) * h.x + MathF.Abs(ay.z) * h.y + MathF.Abs(az.z) * h.z);
                return new Bounds(WorldCenter, extents * 2f);
            }
        }

        internal override bool OverlapsBox(Vector3 center, Vector3 half, Quaternion rotation)
        {
            Vector3[] a = Axes(transform.rotation), b = Axes(rotation);
            Vector3 ha = WorldHalf, d = center - WorldCenter;
            var tests = new List<Vector3>(a);
            tests.AddRange(b);
            foreach (Vector3 u in a)
            {
                foreach (Vector3 v in b)
                {
                    tests.Add(Vector3.Cross(u, v));
                }
            }
            foreach (Vector3 axis in tests)
            {
                if (axis.sqrMagnitude < 1e-8f)
                {
                    continue;
                }
                float ra = Project(a, ha, axis), rb = Project(b, half, axis);
                if (MathF.Abs(Vector3.Dot(d, axis)) > ra + rb)
                {
                    return false;
                }
            }
            return true;
        }

        internal override bool OverlapsCapsule(Vector3 a, Vector3 b, float radius)
        {
            Vector3 h = WorldHalf;
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 la = inverse * (a - WorldCenter), lb = inverse * (b - WorldCenter);
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 50; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (OutsideDistance(Vector3.Lerp(la, lb, m1), h) <= OutsideDistance(Vector3.Lerp(la, lb, m2), h))
                {
                    hi = m2;
                }
                else
                {
                    lo = m1;
                }
            }
            return OutsideDistance(Vector3.Lerp(la, lb, lo), h) <= radius;
        }

        static Vector3[] Axes(Quaternion r) => new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };

        static float Project(Vector3[] axes, Vector3 half, Vector3 on) =>
            half.x * MathF.Abs(Vector3.Dot(axes[0], on)) + half.y * MathF.Abs(Vector3.Dot(axes[1], on)) + half.z * MathF.Abs(Vector3.Dot(axes[2], on));

        static float OutsideDistance(Vector3 p, Vector3 half) => new Vector3(
            MathF.Max(MathF.Abs(p.x) - half.x, 0f), MathF.Max(MathF.Abs(p.y) - half.y, 0f), MathF.Max(MathF.Abs(p.z) - half.z, 0f)).magnitude;
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_MaxAngularVelocity = 7f;
        [SerializeField] float m_AngularDrag = 0.05f;
        Vector3 torque;

        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get => m_MaxAngularVelocity; set => m_MaxAngularVelocity = value; }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = value; }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Vector3 world = transform.rotation * torque;
            // Force and Acceleration are handled alike here, with no inertia tensor, unlike Unity,
            // which divides Force by the body's inertia and leaves Acceleration unscaled.
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
            {
                this.torque += world;
            }
            else
            {
                angularVelocity += world;
            }
        }

        internal void Step(float dt)
        {
            Vector3 w = (angularVelocity + torque * dt) * MathF.Max(0f, 1f - m_AngularDrag * dt);
            torque = Vector3.zero;
            angularVelocity = w.magnitude > m_MaxAngularVelocity ? w.normalized * m_MaxAngularVelocity : w;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
            }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The trigger setting is ignored here and every collider that passes the active and layer
        /// checks is tested, while Unity uses it to decide whether trigger colliders count.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation,
            int layerMask = ~0, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Query(layerMask, c => c.OverlapsBox(center, halfExtents, orientation));

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            Query(layerMask, c => c.OverlapsCapsule(point0, point1, radius));

        /// <summary>
        /// Only rigidbody rotation advances here, with no gravity, linear motion or contacts,
        /// whereas Unity's Physics.Simulate steps the whole physics scene.
        /// </summary>
        public static void Simulate(float step)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.gameObject.activeInHierarchy)
                {
                    body.Step(step);
                }
            }
        }

        static Collider[] Query(int layerMask, Predicate<Collider> hit) =>
            Array.FindAll(Object.FindObjectsOfType<Collider>(), c => c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0 && hit(c));
    }
}
