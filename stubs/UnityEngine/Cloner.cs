// Stand-in for Unity: Instantiate copies a hierarchy the way Unity serialises it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				var copy = original.CloneAsset();
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = null;
			Engine.defer++;
			try
			{
				root = CloneTree(go, null, map);
				root.name = go.name + "(Clone)";
				// Unity takes the given position and rotation as world values; setting the local
				// ones gives the same result only because the new root has no parent.
				if (pos.HasValue) { root.transform.localPosition = pos.Value; root.transform.localRotation = rot.Value; }
				foreach (var kv in map.ToArray())
				{
					var src = kv.Key as Component;
					if (src == null || src is Transform) continue;
					CopyComponent(src, (Component)kv.Value, map);
				}
				foreach (var kv in map) { var c = kv.Value as Component; if (c != null) Engine.ComponentAdded(c); }
			}
			finally { Engine.defer--; }
			Engine.Refresh(root);
			Object result;
			return original is GameObject ? root : (map.TryGetValue(original, out result) ? result : root);
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name);
			g.tag = src.tag;
			if (!src.activeSelf) g.SetActiveSilently(false);
			map[src] = g; map[src.transform] = g.transform;
			var t = g.transform; var st = src.transform;
			if (parent != null) { t._parent = parent; parent.children.Add(t); }
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			foreach (var ch in st.children.ToArray()) CloneTree(ch.gameObject, t, map);
			return g;
		}

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			var b = src as Behaviour;
			if (b != null) ((Behaviour)dst).SetEnabledSilently(b.enabled);
			bool engineType = src.GetType().Assembly == typeof(Cloner).Assembly;
			for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(F))
				{
					if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) continue;
					if (!engineType && !Serialized(f)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, engineType));
				}
			dst.OnCloned();
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return SerializableType(f.FieldType);
		}
		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
			return t.IsSerializable && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object Copy(object v, Type type, Dictionary<Object, Object> map, bool engineType)
		{
			// A null field stays null in the copy here, whereas Unity's serializer turns a null
			// string field into an empty string and a null field of a serializable class into a
			// new instance.
			if (v == null) return null;
			var o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			var vt = v.GetType();
			if (vt.IsPrimitive || vt.IsEnum || v is string) return v;
			var arr = v as Array;
			if (arr != null)
			{
				var na = Array.CreateInstance(vt.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(Copy(arr.GetValue(i), vt.GetElementType(), map, engineType), i);
				return na;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(vt);
				foreach (var e in (IList)v) nl.Add(Copy(e, vt.GetGenericArguments()[0], map, engineType));
				return nl;
			}
			if (vt.Namespace == "UnityEngine" && vt.IsValueType) return v;
			if (engineType && !vt.IsSerializable) return v;
			if (!SerializableType(vt)) return null;
			object n = vt.IsValueType ? Activator.CreateInstance(vt) : Activator.CreateInstance(vt, true);
			for (var t = vt; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (var f in t.GetFields(F))
					if (!f.IsStatic && !f.IsLiteral && Serialized(f)) f.SetValue(n, Copy(f.GetValue(v), f.FieldType, map, false));
			return n;
		}
	}
}
