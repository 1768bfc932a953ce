// Stand-in for the Unity engine core (UnityEngine): asset types and Resources, only the members the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        readonly byte[] m_bytes;
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Texture2D : Texture
    {
        byte[] m_png;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal Texture2D() : this(2, 2) { }

        /// <summary>
        /// Only the size is read, from a PNG's IHDR or from the first SOF0 to SOF3 frame header of
        /// a JPEG, and no pixels are decoded, while Unity decodes the image into the texture. Any
        /// other data, or a JPEG whose segments break off, gives false.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BE(data, 16); height = BE(data, 20); m_png = data; return true;
            }
            for (int i = 2; data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) return false;
                byte marker = data[i + 1];
                int len = (data[i + 2] << 8) | data[i + 3];
                if (marker >= 0xC0 && marker <= 0xC3) { height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8]; m_png = null; return true; }
                i += 2 + len;
            }
            return false;
        }
        static int BE(byte[] d, int o) => (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3];

        // A texture loaded from a PNG gives its bytes back; any other is written as a blank (transparent) PNG of its size.
        public byte[] EncodeToPNG()
        {
            if (m_png != null) return (byte[])m_png.Clone();
            int w = Math.Max(1, width), h = Math.Max(1, height);
            var raw = new byte[h * (w * 4 + 1)];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            PutBE(ihdr, 0, w); PutBE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void PutBE(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[4]; PutBE(b, 0, data.Length); s.Write(b);
            var td = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(td, 0); data.CopyTo(td, 4);
            s.Write(td);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in td) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            PutBE(b, 0, (int)~crc); s.Write(b);
        }
    }

    public partial class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;
        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
        /// <summary>
        /// The pivot is ignored and the sprite takes the texture's name; Unity keeps the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { m_Texture = texture, m_Rect = rect, name = texture != null ? texture.name : "" };
    }

    public partial class Material : Object
    {
        [NonSerialized] Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        internal Material() { }
        public Vector2 mainTextureOffset { get => m_offsets.TryGetValue("_MainTex", out var v) ? v : Vector2.zero; set => SetTextureOffset("_MainTex", value); }
        public void SetTextureOffset(string name, Vector2 value) => m_offsets[name] = value;
    }
    public partial class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader, where Unity gives null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }
    public partial class AudioClip : Object
    {
        [SerializeField] float m_Length;
        public float length => m_Length;
    }

    public static partial class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
        static readonly string[] s_dataFolders = { "Xmls/", "Scriptables/", "Locales/" };
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (path, systemTypeInstance);
            if (s_cache.TryGetValue(key, out var o) && !Object.IsNull(o)) return o;
            o = Make(path, systemTypeInstance);
            if (o != null) s_cache[key] = o;
            return o;
        }
        static Object Make(string path, Type t)
        {
            string file = FindFile(path);
            if (file != null && t == typeof(Object) && ScriptOf(file) is Type st) t = st;
            if (file != null && t.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            if (file != null && typeof(ScriptableObject).IsAssignableFrom(t)) return LoadScriptable(file, t);
            if (t == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(t)) return null;
            if (t == typeof(Object) && Array.Exists(s_dataFolders, f => path.StartsWith(f, StringComparison.OrdinalIgnoreCase))) return null;
            // A file that is found but is neither text nor a ScriptableObject, such as an image,
            // still loads as a blank placeholder, and so does a missing path, where Unity gives
            // null.
            return Placeholder(path, t);
        }
        // A ScriptableObject asset is kept as the JSON of its serialized fields (as Unity's JsonUtility writes it).
        static Object LoadScriptable(string file, Type t)
        {
            var so = ScriptableObject.CreateInstance(t);
            Newtonsoft.Json.JsonConvert.PopulateObject(File.ReadAllText(file), so, new Newtonsoft.Json.JsonSerializerSettings { ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace });
            so.name = Path.GetFileNameWithoutExtension(file);
            return so;
        }
        // An untyped load finds the asset's class in its "m_Script" field, as Unity's asset files name their script.
        static Type ScriptOf(string file)
        {
            if (!file.EndsWith(".json")) return null;
            string name = Newtonsoft.Json.Linq.JToken.Parse(File.ReadAllText(file)) is Newtonsoft.Json.Linq.JObject o ? (string)o["m_Script"] : null;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                if (name != null && a.GetType(name) is Type found) return found;
            return null;
        }
        // Art and prefabs are not in the repository: they load as blank assets named after the asset.
        static Object Placeholder(string path, Type t)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(name, true, true);
                EngineHost.MakeRect(go);
                return t == typeof(Object) || t == typeof(GameObject) ? go : go.GetComponent(t) ?? go.AddComponent(t);
            }
            if (t.IsAbstract) t = t.IsAssignableFrom(typeof(Texture2D)) ? typeof(Texture2D) : t;
            if (t.IsAbstract) return null;
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }
        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full) && !f.EndsWith(".cs") && !f.EndsWith(".meta")) return f;
            return null;
        }

        /// <summary>
        /// Only TextAssets are made, so a folder or file gives an empty array for any T that a
        /// TextAsset cannot be, while Unity returns every asset of that type.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var r = new List<T>();
            string full = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            var files = new List<string>();
            if (Directory.Exists(full)) files.AddRange(Directory.GetFiles(full));
            else if (FindFile(path) is string f) files.Add(f);
            foreach (var f in files)
                if (!f.EndsWith(".cs") && !f.EndsWith(".meta") && typeof(T).IsAssignableFrom(typeof(TextAsset)))
                    r.Add((T)(Object)new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) });
            return r.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded, and the operation is finished before it is returned, while
            // Unity's runs on over later frames.
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }
}
