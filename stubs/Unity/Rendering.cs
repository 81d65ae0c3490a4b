// Stand-in for the Unity engine: rendering and animation (Sprite, Texture, Material, renderers, lights, gradients, Animator).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        private Texture2D spriteTexture;

        // Missing art is a blank placeholder: the sprite's texture is made on the first ask, named after the sprite.
        public Texture2D texture => spriteTexture ??= new Texture2D { name = name };
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        private Material current;
        private Renderer currentOwner;

        // Reading .material gives the renderer its own copy of its material, made on the first read (a clone
        // of the renderer, or a material just assigned, is copied again). Missing art is a blank placeholder,
        // so a renderer without one gets a blank material named after it.
        public Material material
        {
            get
            {
                if (current == null)
                {
                    current = new Material { name = name };
                    currentOwner = this;
                }
                else if (!ReferenceEquals(currentOwner, this))
                {
                    current = Instantiate(current);
                    currentOwner = this;
                }
                return current;
            }
            set
            {
                current = value;
                currentOwner = null;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
    }

    public class LineRenderer : Renderer
    {
        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public float widthMultiplier { get; set; } = 1f;
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public float colorTemperature { get; set; } = 6570f;

        public bool useColorTemperature { get; set; }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; private set; } = new GradientColorKey[0];

        public GradientAlphaKey[] alphaKeys { get; private set; } = new GradientAlphaKey[0];

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = (GradientColorKey[])colorKeys.Clone();
            this.alphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
        }
    }

    // Animation parameters by their hash; a damped float eases toward its target as Unity describes (SmoothDamp over dampTime).
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, float> floatVelocities = new Dictionary<int, float>();

        public void SetBool(int id, bool value) => bools[id] = value;

        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            floats.TryGetValue(id, out float current);
            floatVelocities.TryGetValue(id, out float velocity);
            floats[id] = dampTime > 0f ? Mathf.SmoothDamp(current, value, ref velocity, dampTime, float.PositiveInfinity, deltaTime) : value;
            floatVelocities[id] = dampTime > 0f ? velocity : 0f;
        }
    }
}
