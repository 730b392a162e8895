// Stand-in for Unity: Object with Unity's fake null for destroyed objects, Destroy and Instantiate.
using System;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;
		/// <summary>
		/// Reading or writing name on a destroyed object just uses the stored field here, whereas
		/// Unity throws a MissingReferenceException.
		/// </summary>
		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null)) return;
			Engine.ScheduleDestroy(obj, Time.time);
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation); }

		// copies this engine object's own state into a fresh clone (engine types override)
		internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }
	}
}
