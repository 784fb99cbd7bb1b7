// Stand-in for the Unity engine: assets (materials, textures, text); blank placeholders that hold their values.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new Shader with the given name. Unity returns null when no shader has
		/// that name, and it returns the same shared shader for repeated calls.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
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
		T Get<T>(string n) { return props.TryGetValue(n, out var v) && v is T t ? t : default; }
		public void SetFloat(string n, float v) { props[n] = v; }
		public void SetColor(string n, Color v) { props[n] = v; }
		public Color GetColor(string n) { return props.ContainsKey(n) ? Get<Color>(n) : Color.white; }
		public void SetTexture(string n, Texture v) { props[n] = v; }
		public Texture GetTexture(string n) { return Get<Texture>(n); }
		internal override Object CloneAsset() { return new Material(this); }
	}

	public enum FilterMode { Point, Bilinear }
	public enum TextureWrapMode { Clamp = 1 }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public virtual int width { get; set; } = 1;
		public virtual int height { get; set; } = 1;
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
		}
		public TextureFormat format { get; private set; }
		/// <summary>
		/// Does nothing here, so the texture's pixels stay blank. Unity copies this rectangle from
		/// the active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
		public void Apply() { }
		/// <summary>
		/// Returns the ASCII bytes of a short text made from the size, not JPEG image data as Unity
		/// does.
		/// </summary>
		public byte[] EncodeToJPG() { return Encoding.ASCII.GetBytes("JPG " + width + "x" + height); }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public int antiAliasing { get; set; } = 1;
		public static RenderTexture active { get; set; }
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
