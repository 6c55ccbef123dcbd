// Stand-in for the Unity engine's rendering objects (renderers, meshes, materials, shaders, textures,
// render textures, Graphics, ParticleSystem), written from the callers: nothing is drawn; each holds what
// the code sets so a run can read it back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool _own;
        public Material material
        {
            get
            {
                if (!_own) { sharedMaterial = new Material(sharedMaterial); _own = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; _own = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

    public class MeshFilter : Component { public Mesh sharedMesh; }
    public class Mesh : Object { }

    public class Shader : Object
    {
        internal static readonly Dictionary<string, object> globals = new();
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalFloat(string n, float v) => globals[n] = v;
        public static void SetGlobalColor(string n, Color v) => globals[n] = v;
        public static void SetGlobalVector(string n, Vector4 v) => globals[n] = v;
        public static void SetGlobalTexture(string n, Texture v) => globals[n] = v;
        public static float GetGlobalFloat(string n) => globals.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public static Color GetGlobalColor(string n) => globals.TryGetValue(n, out var v) && v is Color c ? c : default;
        public static Vector4 GetGlobalVector(string n) => globals.TryGetValue(n, out var v) && v is Vector4 c ? c : default;
        public static Texture GetGlobalTexture(string n) => globals.TryGetValue(n, out var v) ? v as Texture : null;
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, object> _props = new();

        public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }
        public Material(Material source)
        {
            if (source is null) return;
            shader = source.shader;
            name = source.name + " (Instance)";
            _props = new Dictionary<string, object>(source._props);
        }

        T Get<T>(string n, T def) => _props.TryGetValue(n, out var v) && v is T t ? t : def;
        public Color color { get => Get("_Color", Color.white); set => _props["_Color"] = value; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => _props["_MainTex"] = value; }
        public void SetColor(string n, Color v) => _props[n] = v;
        public Color GetColor(string n) => Get(n, default(Color));
        public void SetFloat(string n, float v) => _props[n] = v;
        public float GetFloat(string n) => Get(n, 0f);
        public void SetVector(string n, Vector4 v) => _props[n] = v;
        public Vector4 GetVector(string n) => Get(n, default(Vector4));
        public void SetTexture(string n, Texture v) => _props[n] = v;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void SetTextureOffset(string n, Vector2 v) => _props[n + "_Offset"] = v;
        public Vector2 GetTextureOffset(string n) => Get(n + "_Offset", default(Vector2));
        public void SetTextureScale(string n, Vector2 v) => _props[n + "_Scale"] = v;
        public Vector2 GetTextureScale(string n) => Get(n + "_Scale", new Vector2(1, 1));
        public bool SetPass(int pass) => true;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> _free = new();
        public static RenderTexture active;
        public int depth, antiAliasing = 1;
        public RenderTextureFormat format;
        public bool isPowerOfTwo;
        bool _created;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }
        public bool Create() => _created = true;
        public bool IsCreated() => _created;
        public void Release() => _created = false;
        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            var t = _free.Find(r => r.width == width && r.height == height && r.depth == depthBuffer && r.format == format);
            if (t is null) return new RenderTexture(width, height, depthBuffer, format) { _created = true };
            _free.Remove(t);
            return t;
        }
        public static void ReleaseTemporary(RenderTexture t) { if (t is not null && !_free.Contains(t)) _free.Add(t); }
        internal static void ResetStatics() { _free.Clear(); active = null; }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
    }
}
