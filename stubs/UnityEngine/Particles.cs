// Stand-in for UnityEngine's ParticleSystem: its modules are handles onto values kept on the system (constant curves); nothing is simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private float startSpeed = 5f;
        [SerializeField] private float shapeLength = 5f;

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            /// <summary>
            /// Only the constant is kept, so an assigned curve or range reads back as a plain
            /// constant, unlike Unity, which keeps the curve's mode.
            /// </summary>
            public MinMaxCurve startSpeed { get => system.startSpeed; set => system.startSpeed = value.constant; }
            public float startSpeedMultiplier { get => system.startSpeed; set => system.startSpeed = value; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float length { get => system.shapeLength; set => system.shapeLength = value; }
        }
    }

    public class ParticleSystemRenderer : Renderer { }
}
