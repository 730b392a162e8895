// Stand-in for Unity: Resources (host-registered prefabs, else files under dataPath/Resources), TextAsset and WWW for file:// URLs.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] _bytes;
		public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); name = ""; }
		internal TextAsset(byte[] bytes, string name) { _bytes = bytes; this.name = name; }
		public string text { get { return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			var go = Prefab(path);
			if (go != null)
			{
				if (type.IsAssignableFrom(typeof(GameObject))) return go;
				if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			}
			Object o;
			if (!Engine.assets.TryGetValue(path, out o) || !o)
			{
				var file = FindFile(path);
				if (file == null) return null;
				var nm = Path.GetFileNameWithoutExtension(file);
				switch (Path.GetExtension(file).ToLowerInvariant())
				{
					case ".png": o = Texture2D.ReadPng(File.ReadAllBytes(file), nm); break;
					// A .wav file becomes a named AudioClip built without reading the file,
					// whereas Unity loads its audio data.
					case ".wav": o = new AudioClip { name = nm }; break;
					default: o = new TextAsset(File.ReadAllBytes(file), nm); break;
				}
				Engine.assets[path] = o;
			}
			return type.IsInstanceOfType(o) ? o : null;
		}

		internal static GameObject Prefab(string path)
		{
			Object cached;
			if (Engine.assets.TryGetValue(path, out cached) && cached is GameObject && cached) return (GameObject)cached;
			GameObject go;
			Func<GameObject> build;
			if (!Engine.prefabs.TryGetValue(path, out build)) return null;
			bool was = Engine.buildingAsset;
			Engine.buildingAsset = true;
			try { go = build(); }
			finally { Engine.buildingAsset = was; }
			Engine.assets[path] = go;
			return go;
		}

		static string FindFile(string path)
		{
			var root = Path.Combine(Application.dataPath, "Resources");
			if (!Directory.Exists(root)) return null;
			var want = path.Replace('\\', '/').ToLowerInvariant();
			return Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)
				.Where(f => !f.EndsWith(".meta"))
				.FirstOrDefault(f =>
				{
					var rel = Path.GetRelativePath(root, f).Replace('\\', '/');
					var noExt = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
					return noExt.ToLowerInvariant() == want;
				});
		}
	}

	public class WWW
	{
		readonly byte[] _bytes;
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public WWW(string url)
		{
			if (!url.StartsWith("file://")) { error = "Cannot connect to destination host"; return; }
			var path = Uri.UnescapeDataString(url.Substring("file://".Length));
			try { _bytes = File.ReadAllBytes(path); }
			catch (Exception e) { error = "Couldn't open file " + path + ": " + e.Message; }
		}
		public byte[] bytes { get { return _bytes ?? new byte[0]; } }
		public string text { get { return _bytes == null ? "" : Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }
		public Texture2D texture
		{
			get
			{
				try { return Texture2D.ReadPng(bytes, ""); }
				catch (Exception) { return new Texture2D(8, 8); }
			}
		}
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
	}
}
