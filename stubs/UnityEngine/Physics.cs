// Stand-in for Unity: colliders as world boxes; overlapping ones get trigger or collision messages each fixed step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }
		internal Bounds WorldBox()
		{
			Vector3 c, s; LocalBox(out c, out s);
			var t = transform;
			Vector3 mn = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), mx = -mn;
			for (int i = 0; i < 8; i++)
			{
				var p = t.TransformPoint(c + Vector3.Scale(s * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
				mn = Vector3.Min(mn, p); mx = Vector3.Max(mx, p);
			}
			return new Bounds((mn + mx) * 0.5f, mx - mn);
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); }
	}
	public class Rigidbody : Component
	{
		/// <summary>
		/// Nothing here moves a body by its velocity, unlike Unity's physics.
		/// </summary>
		public Vector3 velocity;
	}
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		internal static void Step(Dictionary<(Collider, Collider), int> contacts)
		{
			var cols = new List<Collider>();
			foreach (var g in Engine.objects.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (var c in g.components) { var col = c as Collider; if (col != null && col.enabled) cols.Add(col); }
			var boxes = cols.Select(c => c.WorldBox()).ToArray();
			var touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					if (cols[i].gameObject == cols[j].gameObject || !Overlap(boxes[i], boxes[j])) continue;
					Collider a = cols[i], b = cols[j];
					// Pairs are reported whether or not either side has a Rigidbody, unlike Unity,
					// which needs one; triggers get only OnTriggerStay and ending contacts no exit
					// message, where Unity also sends OnTriggerEnter, OnTriggerExit and
					// OnCollisionExit.
					if (a.isTrigger || b.isTrigger)
					{
						Engine.SendToObject(a.gameObject, "OnTriggerStay", b);
						Engine.SendToObject(b.gameObject, "OnTriggerStay", a);
						continue;
					}
					touching.Add((a, b));
					string m = contacts.ContainsKey((a, b)) ? "OnCollisionStay" : "OnCollisionEnter";
					Engine.SendToObject(a.gameObject, m, new Collision { collider = b });
					Engine.SendToObject(b.gameObject, m, new Collision { collider = a });
				}
			contacts.Clear();
			foreach (var p in touching) contacts[p] = 1;
		}
		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amn = a.min, amx = a.max, bmn = b.min, bmx = b.max;
			return amn.x <= bmx.x && bmn.x <= amx.x && amn.y <= bmx.y && bmn.y <= amx.y && amn.z <= bmx.z && bmn.z <= amx.z;
		}
	}
}
