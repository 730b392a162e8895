// Stand-in for Unity: drawing components that only hold their values (nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader with the given name, even for names no shader has, whereas
		/// Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		Shader shader;
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "Material" : shader.name; }
		public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
		internal override Object CloneAsset() { return new Material(this); }
		T Get<T>(string n, T d) { object v; return props.TryGetValue(n, out v) && v is T ? (T)v : d; }
		public void SetFloat(string n, float v) { props[n] = v; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetInt(string n, int v) { props[n] = (float)v; }
		public int GetInt(string n) { return (int)Get(n, 0f); }
		public void SetColor(string n, Color v) { props[n] = v; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetTexture(string n, Texture v) { props[n] = v; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material _shared;
		bool _instanced;
		public Material sharedMaterial { get { return _shared; } set { _shared = value; _instanced = false; } }
		public Material material
		{
			get
			{
				if (!_instanced && _shared != null) { _shared = new Material(_shared) { name = _shared.name + " (Instance)" }; _instanced = true; }
				return _shared;
			}
			set { _shared = value; _instanced = true; }
		}
		internal override void OnCloned() { _instanced = false; }
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		/// <summary>
		/// These are plain fields, so editing the returned array changes the mesh directly; Unity's
		/// properties hand back copies that must be assigned back.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public Vector3[] normals = new Vector3[0];
		/// <summary>
		/// Changes only through RecalculateBounds or direct assignment, while Unity also
		/// recalculates bounds when triangles are assigned.
		/// </summary>
		public Bounds bounds;
		public Mesh() { name = ""; }
		internal override Object CloneAsset()
		{
			return new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), uv = (Vector2[])uv.Clone(), uv2 = (Vector2[])uv2.Clone(), triangles = (int[])triangles.Clone(), colors = (Color[])colors.Clone(), normals = (Vector3[])normals.Clone(), bounds = bounds };
		}
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 mn = vertices[0], mx = vertices[0];
			foreach (var v in vertices) { mn = Vector3.Min(mn, v); mx = Vector3.Max(mx, v); }
			bounds = new Bounds((mn + mx) * 0.5f, mx - mn);
		}
		public void RecalculateNormals()
		{
			var n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
				var f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public class MeshFilter : Component
	{
		Mesh _shared;
		bool _instanced;
		public Mesh sharedMesh { get { return _shared; } set { _shared = value; _instanced = false; } }
		public Mesh mesh
		{
			get
			{
				if (_shared == null) { _shared = new Mesh(); _instanced = true; }
				else if (!_instanced) { _shared = (Mesh)_shared.CloneAsset(); _instanced = true; }
				return _shared;
			}
			set { _shared = value; _instanced = true; }
		}
		internal override void OnCloned() { _instanced = false; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height)
		{
			this.width = width; this.height = height;
			pixels = new Color[width * height];
			name = "";
		}
		internal override Object CloneAsset() { var t = new Texture2D(width, height); t.pixels = (Color[])pixels.Clone(); return t; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public Color32[] GetPixels32() { return pixels.Select(c => (Color32)c).ToArray(); }
		public void SetPixels(Color[] c) { if (c.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height"); pixels = (Color[])c.Clone(); }
		public void Apply() { }
		// rows are stored bottom-up as Unity does; PNG rows run top-down
		internal static Texture2D ReadPng(byte[] bytes, string name)
		{
			var png = BigGustave.Png.Open(bytes);
			var t = new Texture2D(png.Width, png.Height) { name = name };
			for (int y = 0; y < png.Height; y++)
				for (int x = 0; x < png.Width; x++)
				{
					var p = png.GetPixel(x, y);
					t.pixels[(png.Height - 1 - y) * png.Width + x] = new Color32(p.R, p.G, p.B, p.A);
				}
			return t;
		}
		internal void WritePng(string path)
		{
			var b = BigGustave.PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[(height - 1 - y) * width + x];
					b.SetPixel(new BigGustave.Pixel(c.r, c.g, c.b, c.a, false), x, y);
				}
			File.WriteAllBytes(path, b.Save());
		}
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; name = ""; }
	}

	public static class Graphics
	{
		/// <summary>
		/// Both overloads do nothing here; Unity draws the source into dest, through the material's
		/// shader when one is given.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		[NonSerialized] internal Shader replacementShader;
		[NonSerialized] internal string replacementTag;
		public static Camera main
		{
			get
			{
				foreach (var g in Engine.objects)
					if (!g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy)
					{
						var c = g.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}
		public void SetReplacementShader(Shader shader, string tag) { replacementShader = shader; replacementTag = tag; }
	}
}
