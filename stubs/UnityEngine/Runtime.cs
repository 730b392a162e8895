// Stand-in for Unity: Time, Input, Random, Application, Screen and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	static class EngineTime
	{
		internal static double time, fixedAccum;
		internal static float delta;
		/// <summary>
		/// Without captureFramerate each frame still lasts exactly 1/60 of a second of game time,
		/// whereas Unity measures real elapsed time.
		/// </summary>
		internal static float frameStep { get { return Time.captureFramerate > 0 ? 1f / Time.captureFramerate : 1f / 60f; } }
		internal static void Reset() { time = fixedAccum = 0; delta = 0; Time.timeScale = 1f; Time.captureFramerate = 0; }
		internal static void Advance()
		{
			delta = frameStep * Time.timeScale;
			time += delta;
			fixedAccum += delta;
		}
		internal static bool TakeFixedStep()
		{
			if (fixedAccum + 1e-6 < Time.fixedDeltaTime) return false;
			fixedAccum -= Time.fixedDeltaTime;
			return true;
		}
	}

	public static class Time
	{
		public static float time { get { return (float)EngineTime.time; } }
		public static float deltaTime { get { return EngineTime.delta; } }
		public static float fixedDeltaTime = 1f / 60f;
		public static float timeScale = 1f;
		public static int captureFramerate;
		public static int frameCount { get { return Engine.frame; } }
	}

	public enum KeyCode
	{
		Escape, UpArrow, DownArrow, RightArrow, LeftArrow, A, D, P, R, S, X, Z,
		Mouse0, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();
		static GameObject clickTarget, clicked;
		internal static Vector3 pointer;
		public static Vector3 mousePosition { get { return pointer; } }

		internal static void Reset() { held.Clear(); prev.Clear(); now.Clear(); tapped.Clear(); clickTarget = clicked = null; pointer = Vector3.zero; }
		internal static void Press(KeyCode k) { held.Add(k); }
		internal static void Release(KeyCode k) { held.Remove(k); }
		// button 0 goes down this frame on that object and up the next
		internal static void Click(GameObject g) { clickTarget = g; tapped.Add(KeyCode.Mouse0); }
		internal static void BeginFrame()
		{
			prev.Clear(); prev.UnionWith(now);
			now.Clear(); now.UnionWith(held); now.UnionWith(tapped);
			tapped.Clear();
			clicked = clickTarget; clickTarget = null;
		}
		internal static GameObject TakeClicked() { var c = clicked; clicked = null; return c; }

		public static bool GetKey(KeyCode k) { return now.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return now.Contains(k) && !prev.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return !now.Contains(k) && prev.Contains(k); }
		public static bool GetMouseButton(int b) { return GetKey(KeyCode.Mouse0 + b); }
		public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
		public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
	}

	public static class Random
	{
		/// <summary>
		/// Starts from a fixed seed, so every run draws the same sequence until InitState, whereas
		/// Unity seeds differently at each start.
		/// </summary>
		static System.Random rng = new System.Random(12345);
		public static void InitState(int seed) { rng = new System.Random(seed); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * (float)(rng.Next(0, 1 << 24) / (double)((1 << 24) - 1)); }
		public static Vector2 insideUnitCircle
		{
			get { while (true) { var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
		}
		public static Vector3 insideUnitSphere
		{
			get { while (true) { var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
		}
		public static Quaternion rotation
		{
			get
			{
				var q = new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				float n = Mathf.Sqrt(Quaternion.Dot(q, q));
				return n < 1e-4f ? Quaternion.identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
			}
		}
	}

	public static class Application
	{
		public static string dataPath = "";
		public static string persistentDataPath { get { return Path.Combine(Path.GetTempPath(), "unity-persistent"); } }
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		/// <summary>
		/// Only logs the URL; Unity opens it in a browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("url " + url); }
		public static void CaptureScreenshot(string path)
		{
			var full = Path.IsPathRooted(path) ? path : Path.Combine(Directory.GetCurrentDirectory(), path);
			var dir = Path.GetDirectoryName(full);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			// Writes a blank image of the screen size, since nothing is drawn, whereas Unity saves
			// the rendered frame.
			new Texture2D(Screen.width, Screen.height).WritePng(full);
			Engine.Print("screenshot " + path);
		}
	}

	public static class Screen
	{
		public static int width = 960, height = 540;
		/// <summary>
		/// fullscreen is ignored, unlike Unity.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(Convert.ToString(message)); }
		public static void LogWarning(object message) { Engine.Print("warning " + message); }
		public static void LogError(object message) { Engine.Print("error " + message); }
		public static void LogException(Exception e) { Engine.Print("error " + e.GetType().Name + ": " + e.Message + " " + Where(e)); }
		static string Where(Exception e)
		{
			var st = e.StackTrace;
			if (st == null) return "";
			var first = st.Split('\n')[0].Trim();
			return "(" + first + ")";
		}
	}
}
