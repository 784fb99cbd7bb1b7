// Stand-in for the Unity engine: assets (materials, textures, text); blank placeholders that hold their values.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
		public int renderQueue { get; set; } = 2000;
		public bool isSupported { get { return true; } }
		public static int PropertyToID(string name) { return Animator.StringToHash(name); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader ?? Shader.Find("Standard"); name = this.shader.name; }
		public Material(Material source) : this(source.shader) { props = new Dictionary<string, object>(source.props); name = source.name; }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public Vector2 mainTextureOffset { get; set; }
		T Get<T>(string n) { return props.TryGetValue(n, out var v) && v is T t ? t : default; }
		public bool HasProperty(string n) { return true; }
		public void SetFloat(string n, float v) { props[n] = v; }
		public float GetFloat(string n) { return Get<float>(n); }
		public void SetInt(string n, int v) { props[n] = v; }
		public int GetInt(string n) { return Get<int>(n); }
		public void SetColor(string n, Color v) { props[n] = v; }
		public Color GetColor(string n) { return props.ContainsKey(n) ? Get<Color>(n) : Color.white; }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public Vector4 GetVector(string n) { return Get<Vector4>(n); }
		public void SetTexture(string n, Texture v) { props[n] = v; }
		public Texture GetTexture(string n) { return Get<Texture>(n); }
		public void SetTextureScale(string n, Vector2 v) { props[n + "_ST"] = v; }
		public void SetTextureOffset(string n, Vector2 v) { props[n + "_Off"] = v; }
		public void EnableKeyword(string k) { }
		public void DisableKeyword(string k) { }
		public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.props) props[kv.Key] = kv.Value; }
		internal override Object CloneAsset() { return new Material(this); }
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

	public class Texture : Object
	{
		public virtual int width { get; set; } = 1;
		public virtual int height { get; set; } = 1;
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			pixels = new Color[width * height];
		}
		public TextureFormat format { get; private set; }
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] c) { pixels = (Color[])c.Clone(); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
		public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		public byte[] EncodeToPNG() { return Encoding.ASCII.GetBytes("PNG " + width + "x" + height); }
		public byte[] EncodeToJPG() { return Encoding.ASCII.GetBytes("JPG " + width + "x" + height); }
		public byte[] EncodeToJPG(int quality) { return EncodeToJPG(); }
		public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
		public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
		public int depth { get; set; }
		public int antiAliasing { get; set; } = 1;
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
		public bool IsCreated() { return true; }
		public static RenderTexture GetTemporary(int width, int height, int depth = 0) { return new RenderTexture(width, height, depth); }
		public static void ReleaseTemporary(RenderTexture t) { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}
}
