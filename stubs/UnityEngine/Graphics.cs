// Stand-in for UnityEngine's rendering assets and renderers: materials, shaders, textures, sprites, meshes, lights, lines; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed partial class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Known = new Dictionary<string, Shader>();

        /// <summary>Shaders are built into the player; any name finds one, the same object each time.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!Known.TryGetValue(name, out Shader s) || s == null) Known[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            return Animator.StringToHash(name);
        }
    }

    public partial class Material : Object
    {
        private sealed class Properties
        {
            public readonly Dictionary<string, Color> Colors = new Dictionary<string, Color>();
            public readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
            public readonly Dictionary<string, Vector4> Vectors = new Dictionary<string, Vector4>();
            public readonly Dictionary<string, Texture> Textures = new Dictionary<string, Texture>();
            public readonly HashSet<string> Keywords = new HashSet<string>();

            public void CopyFrom(Properties p)
            {
                foreach (var kv in p.Colors) Colors[kv.Key] = kv.Value;
                foreach (var kv in p.Floats) Floats[kv.Key] = kv.Value;
                foreach (var kv in p.Vectors) Vectors[kv.Key] = kv.Value;
                foreach (var kv in p.Textures) Textures[kv.Key] = kv.Value;
                Keywords.UnionWith(p.Keywords);
            }
        }

        private Properties _props = new Properties();
        private int _propsOwner;

        /// <summary>This material's own property tables; a copy made by Instantiate gets its own on first use.</summary>
        private Properties P
        {
            get
            {
                if (_propsOwner != GetInstanceID())
                {
                    var own = new Properties();
                    own.CopyFrom(_props);
                    _props = own;
                    _propsOwner = GetInstanceID();
                }
                return _props;
            }
        }

        private Dictionary<string, Color> _colors { get { return P.Colors; } }
        private Dictionary<string, float> _floats { get { return P.Floats; } }
        private Dictionary<string, Vector4> _vectors { get { return P.Vectors; } }
        private Dictionary<string, Texture> _textures { get { return P.Textures; } }
        private HashSet<string> _keywords { get { return P.Keywords; } }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            CopyPropertiesFromMaterial(source);
            shader = source.shader;
            name = source.name;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        /// <summary>
        /// An int id is stored under "#" plus the id, apart from the string name, so
        /// SetColor(Shader.PropertyToID("_Color"), c) is not seen by GetColor("_Color") or color.
        /// In Unity both forms reach the same property.
        /// </summary>
        private static string Name(int id)
        {
            return "#" + id;
        }

        public void SetColor(string name, Color value) { _colors[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Name(nameID), value); }
        public Color GetColor(string name) { return _colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public Color GetColor(int nameID) { return GetColor(Name(nameID)); }
        public void SetFloat(string name, float value) { _floats[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Name(nameID), value); }
        public float GetFloat(string name) { return _floats.TryGetValue(name, out float f) ? f : 0f; }
        public float GetFloat(int nameID) { return GetFloat(Name(nameID)); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        public void SetVector(string name, Vector4 value) { _vectors[name] = value; }
        public void SetVector(int nameID, Vector4 value) { SetVector(Name(nameID), value); }
        public Vector4 GetVector(string name) { return _vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero; }
        public Vector4 GetVector(int nameID) { return GetVector(Name(nameID)); }
        public void SetTexture(string name, Texture value) { _textures[name] = value; }
        public void SetTexture(int nameID, Texture value) { SetTexture(Name(nameID), value); }
        public Texture GetTexture(string name) { return _textures.TryGetValue(name, out Texture t) ? t : null; }
        public Texture GetTexture(int nameID) { return GetTexture(Name(nameID)); }

        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector4 st = _vectors.TryGetValue(name + "_ST", out Vector4 v) ? v : new Vector4(1f, 1f, 0f, 0f);
            _vectors[name + "_ST"] = new Vector4(st.x, st.y, value.x, value.y);
        }

        public Vector2 GetTextureOffset(string name)
        {
            return _vectors.TryGetValue(name + "_ST", out Vector4 v) ? new Vector2(v.z, v.w) : Vector2.zero;
        }

        /// <summary>
        /// Only properties set on this material count here, and keywords are left out. Unity asks
        /// the shader, so a property the shader declares but nobody has set counts there and not
        /// here.
        /// </summary>
        public bool HasProperty(string name)
        {
            return _colors.ContainsKey(name) || _floats.ContainsKey(name) || _vectors.ContainsKey(name) || _textures.ContainsKey(name);
        }

        public bool HasProperty(int nameID) { return HasProperty(Name(nameID)); }
        public void EnableKeyword(string keyword) { _keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { _keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return _keywords.Contains(keyword); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var kv in mat._colors) _colors[kv.Key] = kv.Value;
            foreach (var kv in mat._floats) _floats[kv.Key] = kv.Value;
            foreach (var kv in mat._vectors) _vectors[kv.Key] = kv.Value;
            foreach (var kv in mat._textures) _textures[kv.Key] = kv.Value;
            foreach (string k in mat._keywords) _keywords.Add(k);
            renderQueue = mat.renderQueue;
        }

        /// <summary>The copy Instantiate makes: its own property tables.</summary>
        internal Material Copy()
        {
            return new Material(this);
        }
    }

    public partial class Renderer
    {
        private Material[] _shared = new Material[0];
        [NonSerialized] private Material[] _instances;

        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }

        public Material[] sharedMaterials
        {
            get { return (Material[])_shared.Clone(); }
            set
            {
                _shared = value != null ? (Material[])value.Clone() : new Material[0];
                _instances = null;
            }
        }

        public Material sharedMaterial
        {
            get { return _shared.Length > 0 ? _shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        /// <summary>The renderer's own copies of its materials, made on first use as Unity does.</summary>
        public Material[] materials
        {
            get
            {
                if (_instances == null)
                {
                    _instances = new Material[_shared.Length];
                    for (int i = 0; i < _shared.Length; i++)
                    {
                        if (_shared[i] == null) continue;
                        _instances[i] = _shared[i].Copy();
                        _instances[i].name = _shared[i].name + " (Instance)";
                    }
                    _shared = (Material[])_instances.Clone();
                }
                return (Material[])_instances.Clone();
            }
            set
            {
                sharedMaterials = value;
                _instances = (Material[])_shared.Clone();
            }
        }

        public Material material
        {
            get
            {
                Material[] all = materials;
                return all.Length > 0 ? all[0] : null;
            }
            set { materials = new[] { value }; }
        }
    }

    public sealed partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public sealed partial class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, Math.Max(0, value)); }
        }

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
        public Gradient colorGradient { get; set; } = new Gradient();

        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) { return _positions[index]; }

        public void SetPositions(Vector3[] positions)
        {
            // The given array replaces the points, so positionCount becomes positions.Length.
            // Unity keeps positionCount as it was and reads only that many points.
            _positions = (Vector3[])positions.Clone();
        }
    }

    public sealed partial class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool emitting { get; set; } = true;
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
        public Gradient colorGradient { get; set; } = new Gradient();

        /// <summary>No trail points are recorded, so there is nothing to remove.</summary>
        public void Clear()
        {
        }
    }

    public enum LightType
    {
        Spot,
        Directional,
        Point,
        Area,
    }

    public sealed partial class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
    }

    public sealed partial class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return vertices.Length; } }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear,
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
        Mirror,
        MirrorOnce,
    }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed partial class Texture2D : Texture
    {
        private Color32[] _pixels;
        /// <summary>The PNG last loaded, while no pixel has been set since (its pixels are not decoded here).</summary>
        [NonSerialized] internal byte[] LoadedPng;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored and no mip levels exist here, unlike Unity, which allocates them
        /// when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        public TextureFormat format { get; private set; }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color32[Math.Max(0, width * height)];
            LoadedPng = null;
            return true;
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here, whatever wrapMode says. Unity
            // repeats them when the wrap mode is Repeat.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return _pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            _pixels[y * width + x] = color;
            LoadedPng = null;
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])_pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            // An array of the wrong length copies only as many colours as fit. Unity rejects an
            // array smaller than width times height.
            Array.Copy(colors, _pixels, Math.Min(colors.Length, _pixels.Length));
            LoadedPng = null;
        }

        public Color[] GetPixels()
        {
            return Array.ConvertAll(_pixels, c => (Color)c);
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels32(Array.ConvertAll(colors, c => (Color32)c));
        }

        /// <summary>
        /// Nothing is uploaded here, since nothing is drawn, and the overload below is just as
        /// empty. Unity copies the pixels to the GPU here.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false)
        {
        }

        /// <summary>A PNG of the texture: the loaded file as it was, or the pixels, rows bottom-up as Unity keeps them.</summary>
        public byte[] EncodeToPNG()
        {
            if (LoadedPng != null) return (byte[])LoadedPng.Clone();
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = _pixels[y * width + x];
                    raw.WriteByte(c.r);
                    raw.WriteByte(c.g);
                    raw.WriteByte(c.b);
                    raw.WriteByte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteBigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            WriteBigEndian(len, 0, data.Length);
            s.Write(len, 0, 4);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            var tail = new byte[4];
            WriteBigEndian(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public static class ImageConversion
    {
        /// <summary>Reads a PNG or JPEG's size into the texture; anything else fails as in Unity. Pixels are not decoded.</summary>
        public static bool LoadImage(Texture2D tex, byte[] data)
        {
            return LoadImage(tex, data, false);
        }

        /// <summary>
        /// markNonReadable is ignored and format is left as it was. Unity can drop the CPU copy and
        /// also changes the texture's format to fit the image.
        /// </summary>
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (tex == null || data == null) return false;
            if (data.Length >= 24 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71)
            {
                tex.Resize(BigEndian(data, 16), BigEndian(data, 20));
                tex.LoadedPng = (byte[])data.Clone();
                return true;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        // A JPEG only sets the size from its frame header. Resize clears LoadedPng
                        // and the pixels, so a later EncodeToPNG gives an all-zero image, where
                        // Unity would encode the decoded picture.
                        tex.Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]);
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        public static byte[] EncodeToPNG(Texture2D tex)
        {
            return tex.EncodeToPNG();
        }

        private static int BigEndian(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }

    public sealed partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public Rect textureRect { get { return rect; } }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        /// <summary>pivot is given relative to the rect (0..1), as in Unity; the sprite keeps it in pixels.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        /// <summary>
        /// extrude and meshType are ignored and no sprite mesh is built, unlike Unity, which uses
        /// them to shape it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                border = border,
                name = "",
            };
        }
    }

    public enum SpriteMeshType
    {
        FullRect,
        Tight,
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Contains(Vector3 point)
        {
            Vector3 a = min, b = max;
            return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z;
        }
    }

    public static class ColorUtility
    {
        private static readonly Dictionary<string, Color32> Named = new Dictionary<string, Color32>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", new Color32(255, 0, 0, 255) }, { "cyan", new Color32(0, 255, 255, 255) }, { "blue", new Color32(0, 0, 255, 255) },
            { "darkblue", new Color32(0, 0, 160, 255) }, { "lightblue", new Color32(173, 216, 230, 255) }, { "purple", new Color32(128, 0, 128, 255) },
            { "yellow", new Color32(255, 255, 0, 255) }, { "lime", new Color32(0, 255, 0, 255) }, { "fuchsia", new Color32(255, 0, 255, 255) },
            { "white", new Color32(255, 255, 255, 255) }, { "silver", new Color32(192, 192, 192, 255) }, { "grey", new Color32(128, 128, 128, 255) },
            { "black", new Color32(0, 0, 0, 255) }, { "orange", new Color32(255, 165, 0, 255) }, { "brown", new Color32(165, 42, 42, 255) },
            { "maroon", new Color32(128, 0, 0, 255) }, { "green", new Color32(0, 128, 0, 255) }, { "olive", new Color32(128, 128, 0, 255) },
            { "navy", new Color32(0, 0, 128, 255) }, { "teal", new Color32(0, 128, 128, 255) }, { "aqua", new Color32(0, 255, 255, 255) },
            { "magenta", new Color32(255, 0, 255, 255) },
        };

        /// <summary>Reads "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a colour name.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            if (htmlString[0] != '#')
            {
                if (!Named.TryGetValue(htmlString, out Color32 named)) return false;
                color = named;
                return true;
            }
            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                var expanded = new System.Text.StringBuilder();
                foreach (char ch in hex) expanded.Append(ch).Append(ch);
                hex = expanded.ToString();
            }
            if (hex.Length != 6 && hex.Length != 8) return false;
            var bytes = new byte[4] { 0, 0, 0, 255 };
            for (int i = 0; i < hex.Length / 2; i++)
            {
                if (!byte.TryParse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out bytes[i])) return false;
            }
            color = new Color32(bytes[0], bytes[1], bytes[2], bytes[3]);
            return true;
        }

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
        }
    }
}
