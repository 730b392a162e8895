// Stand-in for Unity: the engine's loop (messages, coroutines, destruction, scene loading) without a renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		// the first method of that name from the concrete class upwards is the only one called
		public static MethodInfo FindAny(Type type, string name)
		{
			MethodInfo m;
			if (cache.TryGetValue((type, name), out m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(F).FirstOrDefault(x => x.Name == name);
				if (m != null) break;
			}
			cache[(type, name)] = m;
			return m;
		}
	}

	static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
		static readonly List<(MonoBehaviour mb, string name, double time)> invokes = new List<(MonoBehaviour, string, double)>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.Ordinal);
		internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
		// loaded Resources, one object a path as in Unity: prefabs built once, files read once
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static bool buildingAsset;
		internal static int defer;
		internal static int frame;
		internal static string pendingLevel, loadedLevel = "";
		static readonly Dictionary<TextMesh, HashSet<string>> shownTexts = new Dictionary<TextMesh, HashSet<string>>(ReferenceEqualityComparer.Instance);
		static readonly Dictionary<(Collider, Collider), int> contacts = new Dictionary<(Collider, Collider), int>();

		public static void Print(string line)
		{
			var h = EngineHost.OutputHandler;
			if (h != null) h(line); else Console.WriteLine(line);
		}

		public static void Guard(Action a)
		{
			try { a(); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Register(GameObject g) { if (!g.isAsset) objects.Add(g); }

		internal static void ComponentAdded(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || c.gameObject.isAsset) return;
			behaviours.Add(mb);
			if (defer == 0) Wake(mb);
		}

		static void Call(MonoBehaviour mb, string name)
		{
			var m = Messages.FindAny(mb.GetType(), name);
			if (m == null || m.GetParameters().Length != 0) return;
			object r = null;
			Guard(() => r = m.Invoke(mb, null));
			var e = r as IEnumerator;
			// Any message that returns an IEnumerator is run as a coroutine here, Update and
			// LateUpdate included; Unity accepts this for Start but reports an error for Update.
			if (e != null && !mb.destroyed) StartCoroutine(mb, e);
		}

		// Awake on first activation, OnEnable when it becomes active and enabled
		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.gameObject.isAsset) return;
			bool active = mb.gameObject.activeInHierarchy;
			if (!active)
			{
				// Deactivation only clears the flag and stops the coroutines; no OnDisable message
				// is sent here, unlike Unity.
				if (mb.onEnableDone) { mb.onEnableDone = false; StopAll(mb); }
				return;
			}
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled && !mb.onEnableDone) { mb.onEnableDone = true; Call(mb, "OnEnable"); }
			else if (!mb.enabled) mb.onEnableDone = false;
		}

		internal static void Refresh(GameObject g)
		{
			if (defer > 0 || g.isAsset) return;
			foreach (var c in g.components.ToArray()) { var mb = c as MonoBehaviour; if (mb != null) Wake(mb); }
			foreach (var t in g.transform.children.ToArray()) Refresh(t.gameObject);
		}
		internal static void ActiveChanged(GameObject g) { Refresh(g); }
		internal static void EnabledChanged(Behaviour b) { var mb = b as MonoBehaviour; if (mb != null && defer == 0 && mb.awoken) Wake(mb); }

		public static void BuildDeferred(Action build)
		{
			int start = objects.Count;
			defer++;
			try { build(); }
			finally { defer--; }
			if (defer == 0) foreach (var g in objects.Skip(start).ToArray()) if (g.transform.parent == null) Refresh(g);
		}

		// ---- coroutines ----
		public static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e)
		{
			if (e == null) return null;
			if (!mb.gameObject.activeInHierarchy && defer == 0)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb };
			co.stack.Push(e);
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			while (true)
			{
				if (co.stopped || co.done) return;
				var top = co.stack.Peek();
				bool moved = false;
				try { moved = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; return; }
					continue;
				}
				object cur = top.Current;
				co.waitingOn = cur; co.yieldFrame = frame;
				var ws = cur as WaitForSeconds;
				if (ws != null) { co.resumeTime = (float)(EngineTime.time + ws.seconds); return; }
				var nested = cur as IEnumerator;
				if (nested != null) { co.stack.Push(nested); continue; }
				return;
			}
		}
		static bool Ready(Coroutine co)
		{
			var w = co.waitingOn;
			if (w is WaitForSeconds) return EngineTime.time + 1e-5 >= co.resumeTime;
			var c = w as Coroutine;
			if (c != null) return c.done || c.stopped;
			var www = w as WWW;
			if (www != null) return www.isDone && co.yieldFrame < frame;
			return co.yieldFrame < frame;
		}
		static void RunCoroutines()
		{
			for (int i = 0; i < coroutines.Count; i++)
			{
				var co = coroutines[i];
				if (co.done || co.stopped) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.stopped = true; continue; }
				if (Ready(co)) Advance(co);
			}
			coroutines.RemoveAll(c => c.done || c.stopped);
		}
		internal static void StopAll(MonoBehaviour mb) { foreach (var c in coroutines) if (c.owner == mb) c.stopped = true; }
		internal static void Invoke(MonoBehaviour mb, string name, float delay) { invokes.Add((mb, name, EngineTime.time + delay)); }

		// ---- destruction ----
		internal static void ScheduleDestroy(Object o, double time) { destroyQueue.Add((o, time)); }
		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			var g = o as GameObject;
			if (g != null)
			{
				foreach (var t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
				// Destroyed behaviours get no OnDisable or OnDestroy message here, unlike Unity,
				// which sends both before removing them.
				foreach (var c in g.components) { c.destroyed = true; }
				g.destroyed = true;
				if (g.transform._parent != null) g.transform._parent.children.Remove(g.transform);
				objects.Remove(g);
				behaviours.RemoveAll(b => b.gameObject == g);
				return;
			}
			var comp = o as Component;
			if (comp is Transform) { DestroyNow(comp.gameObject); return; }
			o.destroyed = true;
			if (comp != null) { comp.gameObject.components.Remove(comp); var mb = comp as MonoBehaviour; if (mb != null) behaviours.Remove(mb); }
		}
		static void ProcessDestroys()
		{
			var due = destroyQueue.Where(d => d.time <= EngineTime.time + 1e-5).ToList();
			destroyQueue.RemoveAll(d => d.time <= EngineTime.time + 1e-5);
			foreach (var d in due) DestroyNow(d.obj);
		}

		// ---- scenes ----
		public static bool RequestLevel(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return false; }
			pendingLevel = name;
			return true;
		}
		public static void LoadNow(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			pendingLevel = null;
			ClearScene();
			loadedLevel = name;
			Print("scene " + name);
			BuildDeferred(build);
		}
		static void ClearScene()
		{
			foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			foreach (var c in coroutines) c.stopped = true;
			coroutines.Clear(); destroyQueue.Clear(); invokes.Clear(); shownTexts.Clear(); contacts.Clear();
			objects.Clear(); behaviours.Clear();
		}
		public static void Reset()
		{
			ClearScene();
			pendingLevel = null; loadedLevel = "";
			assets.Clear();
			frame = 0;
			EngineTime.Reset();
			Input.Reset();
			// The fixed seed makes Random repeat the same sequence after each Reset, unlike Unity,
			// which seeds it differently on each run.
			Random.InitState(12345);
			Screen.width = 960; Screen.height = 540;
		}

		// ---- the frame ----
		public static void Step()
		{
			EngineTime.Advance();
			Input.BeginFrame();
			foreach (var mb in behaviours.ToArray())
				if (!mb.destroyed && !mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
			while (EngineTime.TakeFixedStep())
			{
				Each("FixedUpdate");
				Physics.Step(contacts);
			}
			var clicked = Input.TakeClicked();
			if (clicked != null && !clicked.destroyed && clicked.activeInHierarchy)
				foreach (var c in clicked.components.ToArray()) { var mb = c as MonoBehaviour; if (mb != null && mb.isActiveAndEnabled) Call(mb, "OnMouseDown"); }
			Each("Update");
			foreach (var inv in invokes.Where(i => i.time <= EngineTime.time + 1e-5).ToList())
			{
				invokes.Remove(inv);
				// A name that matches no method is dropped silently here, whereas Unity logs that
				// the method couldn't be called.
				if (inv.mb) { var m = Messages.FindAny(inv.mb.GetType(), inv.name); if (m != null) Guard(() => m.Invoke(inv.mb, null)); }
			}
			RunCoroutines();
			Each("LateUpdate");
			ReportTexts();
			ProcessDestroys();
			if (pendingLevel != null) LoadNow(pendingLevel);
			frame++;
		}
		static void Each(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, message);
		}
		internal static void SendToObject(GameObject g, string message, object arg)
		{
			foreach (var c in g.components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !mb.isActiveAndEnabled) continue;
				var m = Messages.FindAny(mb.GetType(), message);
				if (m == null) continue;
				Guard(() => m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }));
			}
		}
		static void ReportTexts()
		{
			foreach (var g in objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (var c in g.components)
				{
					var tm = c as TextMesh;
					if (tm == null || string.IsNullOrEmpty(tm.text)) continue;
					HashSet<string> seen;
					if (!shownTexts.TryGetValue(tm, out seen)) shownTexts[tm] = seen = new HashSet<string>();
					if (seen.Add(tm.text)) Print("text " + g.name + ": " + tm.text);
				}
			}
		}
	}
}
