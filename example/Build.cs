/*
 * Shared builders for the scenes and prefabs. Obj places an object, Quad and Text add a renderer
 * with a fresh material, and Add and Set fill component fields by name through reflection,
 * including private and inherited fields.
 */
using System;
using System.Reflection;
using UnityEngine;

// Small builders the scenes and prefabs share: objects, components with their serialized fields, blank art.
public static class Build
{
	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		// worldPositionStays is false, so the localPosition set next is measured from the parent.
		if (parent != null) g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	// adds T and sets its fields by name: Add<Foo>(g, "speed", 2f, "target", other)
	public static T Add<T>(GameObject g, params object[] fields) where T : Component
	{
		var c = g.AddComponent<T>();
		Set(c, fields);
		return c;
	}

	public static void Set(object target, params object[] fields)
	{
		// Fields are read as name and value pairs, and an unpaired trailing name is ignored.
		for (int i = 0; i + 1 < fields.Length; i += 2)
		{
			var name = (string)fields[i];
			FieldInfo f = null;
			// DeclaredOnly with a walk up the base types is used because GetField does not return
			// a base class's private fields. The most derived match wins.
			for (var t = target.GetType(); t != null && f == null; t = t.BaseType)
				f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			// A misspelled field name fails here instead of being skipped.
			if (f == null) throw new MissingFieldException(target.GetType().Name, name);
			// Static fields are set with a null target.
			f.SetValue(f.IsStatic ? null : target, fields[i + 1]);
		}
	}

	public static Material Mat(string shader = "Unlit/Texture")
	{
		var m = new Material(Shader.Find(shader));
		// Each material gets its own blank 4x4 texture.
		m.mainTexture = new Texture2D(4, 4);
		return m;
	}

	// a quad with a plain material
	public static GameObject Quad(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = Obj(name, parent, x, y, z);
		// Each quad gets a new empty Mesh, not a shared one.
		g.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		g.AddComponent<MeshRenderer>().sharedMaterial = Mat();
		return g;
	}

	public static TextMesh Text(string name, Transform parent = null, string text = "", float x = 0, float y = 0, float z = 0)
	{
		var g = Obj(name, parent, x, y, z);
		g.AddComponent<MeshRenderer>().sharedMaterial = Mat("GUI/Text Shader");
		var t = g.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	public static Camera MainCamera(Transform parent = null)
	{
		// The camera is placed 10 units toward -z and tagged MainCamera, so scene code can find it
		// as Camera.main.
		var g = Obj("Main Camera", parent, 0, 0, -10);
		g.tag = "MainCamera";
		return g.AddComponent<Camera>();
	}
}
