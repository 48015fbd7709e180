// Stands in for the Unity engine: Resources loading and the asset types (text, sprite, texture, material).
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            return Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault() : null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.Assembly != typeof(Object).Assembly) return null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var f = FindFile(path);
                return f == null ? null : new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
            }
            Object o = type == typeof(Sprite) ? Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero) : type.IsAbstract ? null : (Object)Object.New(type);
            if (o != null) o.name = Path.GetFileName(path);
            return o;
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).OfType<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path);
            if (!type.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => f).Select(f => (Object)new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        public static void UnloadAsset(Object o) { }
    }

    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) => _bytes = Encoding.UTF8.GetBytes(text);
        internal TextAsset(byte[] bytes) => _bytes = bytes;
        public byte[] bytes => _bytes;
        public string text => new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true).ReadToEnd();
        public override string ToString() => text;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] _pixels;
        public byte[] encoded { get; private set; }
        public TextureFormat format { get; }
        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; this.format = format; _pixels = new Color[width * height]; }
        public static Texture2D whiteTexture => new Texture2D(4, 4);
        public static Texture2D blackTexture => new Texture2D(4, 4);
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            encoded = data;
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P') { width = BE(data, 16); height = BE(data, 20); }
            else if (data[0] == 0xFF && data[1] == 0xD8)
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) return false;
                    int m = data[i + 1], len = (data[i + 2] << 8) | data[i + 3];
                    if (m >= 0xC0 && m <= 0xC3) { height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8]; break; }
                    i += 2 + len;
                }
            else return false;
            _pixels = new Color[Math.Max(1, width * height)];
            return true;
        }
        static int BE(byte[] d, int o) => (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3];
        public byte[] EncodeToPNG() => encoded ?? new byte[0];
        public byte[] EncodeToJPG(int quality = 75) => encoded ?? new byte[0];
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        public bool Resize(int w, int h) { width = w; height = h; _pixels = new Color[w * h]; return true; }
        public Color GetPixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height && _pixels.Length > y * width + x ? _pixels[y * width + x] : Color.clear;
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * width), (int)(v * height));
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height && _pixels.Length > y * width + x) _pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])_pixels.Clone();
        public void SetPixels(Color[] c) => _pixels = (Color[])c.Clone();
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public Vector4 border { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, border = border };
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public class Shader : Object
    {
        static readonly System.Collections.Generic.Dictionary<string, int> _ids = new System.Collections.Generic.Dictionary<string, int>();
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) { lock (_ids) return _ids.TryGetValue(name, out var i) ? i : _ids[name] = _ids.Count + 1; }
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<int, object> _props = new System.Collections.Generic.Dictionary<int, object>();
        Material() { }
        public Material(Shader shader) => this.shader = shader;
        public Material(Material source) { shader = source.shader; foreach (var kv in source._props) _props[kv.Key] = kv.Value; }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        T Get<T>(int id, T d) => _props.TryGetValue(id, out var v) && v is T t ? t : d;
        static int Id(string n) => Shader.PropertyToID(n);
        public void SetColor(int id, Color c) => _props[id] = c;
        public void SetColor(string n, Color c) => SetColor(Id(n), c);
        public Color GetColor(int id) => Get(id, Color.white);
        public Color GetColor(string n) => GetColor(Id(n));
        public void SetFloat(int id, float f) => _props[id] = f;
        public void SetFloat(string n, float f) => SetFloat(Id(n), f);
        public float GetFloat(int id) => Get(id, 0f);
        public float GetFloat(string n) => GetFloat(Id(n));
        public void SetTexture(int id, Texture t) => _props[id] = t;
        public void SetTexture(string n, Texture t) => SetTexture(Id(n), t);
        public Texture GetTexture(int id) => Get<Texture>(id, null);
        public Texture GetTexture(string n) => GetTexture(Id(n));
        public void SetTextureOffset(int id, Vector2 v) => _props[-id] = v;
        public void SetTextureOffset(string n, Vector2 v) => SetTextureOffset(Id(n), v);
        public Vector2 GetTextureOffset(int id) => Get(-id, Vector2.zero);
        public Vector2 GetTextureOffset(string n) => GetTextureOffset(Id(n));
        public void SetTextureScale(int id, Vector2 v) => _props[id + 100000] = v;
        public void SetTextureScale(string n, Vector2 v) => SetTextureScale(Id(n), v);
        public Vector2 GetTextureScale(int id) => Get(id + 100000, Vector2.one);
        public Vector2 GetTextureScale(string n) => GetTextureScale(Id(n));
        public bool HasProperty(string n) => true;
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        public Material material { get => _material ??= new Material((Shader)null); set => _material = value; }
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get => new[] { material }; set => material = value.Length > 0 ? value[0] : null; }
        public Material[] sharedMaterials { get => materials; set => materials = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; public bool flipX { get; set; } public bool flipY { get; set; } }
    public class MeshRenderer : Renderer { }
}
