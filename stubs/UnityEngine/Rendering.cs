// Stand-in for Unity's rendering types (renderers, materials, shaders, textures, fog, quality, particles, GUI style, gyroscope): state only, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader s;
            // Any name gives a shader here, made and kept on first request, unlike Unity's
            // Shader.Find, which returns null for a shader it cannot find.
            if (!known.TryGetValue(name, out s)) known[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader = Shader.Find("Diffuse");
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            props = new Dictionary<string, object>(source.props);
        }

        public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 value) { props[propertyName] = value; }
    }

    public class Renderer : Component
    {
        Material shared;
        bool own;

        public Material sharedMaterial { get { return shared; } set { shared = value; own = false; } }

        // Reading material gives this renderer its own copy of the shared one, as Unity does.
        public Material material
        {
            get
            {
                if (!own || shared == null)
                {
                    shared = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material();
                    own = true;
                }
                return shared;
            }
            set { shared = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time = 5f; }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        Color[] pixels = new Color[1];

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[Math.Max(width * height, 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        /// <summary>
        /// Apply uploads nothing and ReadPixels copies nothing in this stub, unlike Unity, which
        /// sends the pixels to the GPU and reads from the active render target.
        /// </summary>
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY) { }

        // A fixed 1x1 PNG: the picture is never looked at.
        public byte[] EncodeToPNG()
        {
            return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        }
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300f;
        static RenderSettings() { Engine.Resetting += () => fog = false; }
    }

    public static class QualitySettings
    {
        static int level = 2;
        static QualitySettings() { Engine.Resetting += () => level = 2; }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
    }

    public class ParticleEmitter : Component
    {
        public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f;
        /// <summary>
        /// Emit adds no particle in this stub, unlike Unity's legacy emitter.
        /// </summary>
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { }
    }

    public class ParticleSystem : Component { }

    public class GUIStyleState { public Texture2D background; }
    public class GUIStyle { public GUIStyleState normal = new GUIStyleState(); }

    public class Gyroscope { public bool enabled; }
}
