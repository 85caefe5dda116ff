// Stand-in for the Unity engine: renderers, materials, textures and sound, written from how the
// scripts, the example and the tests call them. Nothing is drawn or played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] _materials = new Material[0];

        public bool useLightProbes { get; set; } = true;

        /// <summary>
        /// As in the engine, reading gives the renderer its own copies of materials it shares, so an
        /// asset's materials are not changed through a scene object.
        /// </summary>
        public Material[] materials
        {
            get
            {
                _materials = _materials.Select(m => m == null || m.owner == this ? m : new Material(m) { owner = this }).ToArray();
                return _materials;
            }
            set => _materials = value.ToArray();
        }

        public Material material => materials.FirstOrDefault();
    }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> _weights = new Dictionary<int, float>();

        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public Mesh sharedMesh { get; set; }

        public void SetBlendShapeWeight(int index, float value) => _weights[index] = value;
    }

    public class Mesh : Object
    {
        public int blendShapeCount { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader in this stub, unlike Unity, which returns null when it
        /// cannot find a shader of that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors;
        readonly Dictionary<string, Texture> _textures;
        internal Renderer owner;

        public Material(Shader shader)
        {
            this.shader = shader;
            _colors = new Dictionary<string, Color>();
            _textures = new Dictionary<string, Texture>();
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _colors = new Dictionary<string, Color>(source._colors);
            _textures = new Dictionary<string, Texture>(source._textures);
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public void SetColor(string name, Color value) => _colors[name] = value;

        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : default;

        public void SetTexture(string name, Texture value) => _textures[name] = value;

        public Texture GetTexture(string name) => _textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        /// <summary>Row by row from the bottom left.</summary>
        public Color[] GetPixels() => (Color[])_pixels.Clone();

        public void SetPixels(Color[] colors) => _pixels = (Color[])colors.Clone();

        /// <summary>
        /// Does nothing in this stub; in Unity this call uploads the pixels set so far to the
        /// graphics card, and they are not drawn until it is made.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>A disabled source stays silent, as in the engine.</summary>
        public void Play() => isPlaying = enabled;

        public void Stop() => isPlaying = false;
    }
}
