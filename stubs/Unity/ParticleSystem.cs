// Stand-in for the Unity engine: ParticleSystem, its modules (views that write through to the system) and its renderer.
namespace UnityEngine
{
    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Cone = 4,
        Box = 5,
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        // The module structs read and write these, as Unity's modules write through to their system.
        private float duration = 5f;
        private bool loop = true;
        private MinMaxCurve startSize = new MinMaxCurve(1f);
        private MinMaxGradient startColor = new MinMaxGradient(Color.white);
        private ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
        private Vector3 shapeScale = Vector3.one;
        private float shapeRadius = 1f;
        private float emissionRateMultiplier = 1f;
        private bool trailsEnabled;
        private MinMaxGradient trailColorOverLifetime = new MinMaxGradient(Color.white);

        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule(this);

        public ShapeModule shape => new ShapeModule(this);

        public EmissionModule emission => new EmissionModule(this);

        public TrailModule trails => new TrailModule(this);

        /// <summary>
        /// In Unity, Play starts emitting particles and by default also plays child systems, and
        /// isPlaying turns false again once a non-looping system finishes. Here Play only sets the
        /// flag, nothing is emitted, and the flag stays true because nothing else writes it.
        /// </summary>
        public void Play() => isPlaying = true;

        /// <summary>A size: a constant, a range between two constants, or a curve scaled by a multiplier.</summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                constantMin = constant;
                constantMax = constant;
                curveMultiplier = 1f;
            }

            public float constantMin { get; set; }

            public float constantMax { get; set; }

            public float curveMultiplier { get; set; }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
                gradient = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                color = default;
                this.gradient = gradient;
            }

            public Color color { get; }

            public Gradient gradient { get; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public float duration
            {
                get => system.duration;
                set => system.duration = value;
            }

            public bool loop
            {
                get => system.loop;
                set => system.loop = value;
            }

            public MinMaxCurve startSize
            {
                get => system.startSize;
                set => system.startSize = value;
            }

            public MinMaxGradient startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system) => this.system = system;

            public ParticleSystemShapeType shapeType
            {
                get => system.shapeType;
                set => system.shapeType = value;
            }

            public Vector3 scale
            {
                get => system.shapeScale;
                set => system.shapeScale = value;
            }

            public float radius
            {
                get => system.shapeRadius;
                set => system.shapeRadius = value;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public float rateMultiplier
            {
                get => system.emissionRateMultiplier;
                set => system.emissionRateMultiplier = value;
            }
        }

        public struct TrailModule
        {
            private readonly ParticleSystem system;

            internal TrailModule(ParticleSystem system) => this.system = system;

            public bool enabled
            {
                get => system.trailsEnabled;
                set => system.trailsEnabled = value;
            }

            public MinMaxGradient colorOverLifetime
            {
                get => system.trailColorOverLifetime;
                set => system.trailColorOverLifetime = value;
            }
        }
    }
}
