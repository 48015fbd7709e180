// Stands in for the Unity engine: Resources loading and the asset types (text, sprite, texture, material).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            // Gives null for GameObject, Component and any type outside this assembly, unlike
            // Unity, which loads prefabs and script assets from a Resources folder.
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.Assembly != typeof(Object).Assembly) return null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var full = Path.Combine(Root, path);
                var dir = Path.GetDirectoryName(full);
                var f = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(x => x).FirstOrDefault() : null;
                return f == null ? null : new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
            }
            // No file is read for these types: a new empty object, or a sprite on a blank 2 by 2
            // texture, comes back even where no such asset exists, while Unity gives null.
            var o = type == typeof(Sprite) ? Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero) : type.IsAbstract ? null : (Object)Object.New(type);
            if (o != null) o.name = Path.GetFileName(path);
            return o;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes) => this.bytes = bytes;
        public byte[] bytes { get; }
        public string text => new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd();
        public override string ToString() => text;
    }

    public enum TextureFormat { RGBA32 = 4 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P') { width = BE(data, 16); height = BE(data, 20); return true; }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + ((data[i + 2] << 8) | data[i + 3]))
                if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3) { height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8]; return true; }
            return false;
        }
        static int BE(byte[] d, int o) => (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3];
        public void Apply() { }
        public Color GetPixel(int x, int y) => Color.white;
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }
        public Vector4 border { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, textureRect = rect };
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        public static int PropertyToID(string name) { lock (_ids) return _ids.TryGetValue(name, out var i) ? i : _ids[name] = _ids.Count + 1; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public void SetColor(int id, Color c) => _props["#" + id] = c;
        public void SetTextureOffset(string name, Vector2 v) => _props[name + ".offset"] = v;
        public void SetTextureScale(string name, Vector2 v) => _props[name + ".scale"] = v;
    }

    public class Renderer : Component { }
}
