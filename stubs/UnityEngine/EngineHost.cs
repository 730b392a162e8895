// The stand-in's own small API for the host and the tests (not Unity's): scenes, prefabs, frames, input, output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static Action<string> OutputHandler;
		public static event Action<string> Output { add { OutputHandler += value; } remove { OutputHandler -= value; } }
		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }
		public static void RegisterPrefab(string path, Func<GameObject> build) { Engine.prefabs[path] = build; }
		public static bool HasScene(string name) { return Engine.scenes.ContainsKey(name); }
		public static void Reset() { Engine.Reset(); }
		public static void Load(string scene) { Engine.LoadNow(scene); }
		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Step(); }
		public static int Frame { get { return Engine.frame; } }
		public static string Scene { get { return Engine.loadedLevel; } }
		public static IEnumerable<GameObject> Objects { get { return Engine.objects.Where(g => !g.destroyed).ToArray(); } }
		public static void PressKey(KeyCode k) { Input.Press(k); }
		public static void ReleaseKey(KeyCode k) { Input.Release(k); }
		public static void PressMouse(int b) { Input.Press(KeyCode.Mouse0 + b); }
		public static void ReleaseMouse(int b) { Input.Release(KeyCode.Mouse0 + b); }
		public static void MovePointer(float x, float y) { Input.pointer = new Vector3(x, y, 0); }
		/// <summary>
		/// Unity sends OnMouseDown only to a collider under the pointer; this picks the first
		/// active object of that name, with no collider or pointer check.
		/// </summary>
		public static bool Click(string name)
		{
			var g = Engine.objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);
			if (g == null) { Engine.Print("error no active object named " + name + " to click"); return false; }
			Input.Click(g);
			return true;
		}
	}
}
