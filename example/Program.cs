/*
 * Runs one scene from the command line. After registration it checks the scene name, reads an
 * optional script of frame-numbered input commands, loads the scene and steps EngineHost frame by
 * frame, applying each frame's commands before its Step and printing engine output prefixed with
 * the frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// dotnet run --project example -- SCENE [INPUT-FILE]
public static class Program
{
	public static int Main(string[] args)
	{
		// Usage errors exit with 2, and a finished run exits with 0.
		if (args.Length < 1) { Console.Error.WriteLine("usage: example SCENE [INPUT-FILE]"); return 2; }
		Game.Register();
		if (!EngineHost.HasScene(args[0])) { Console.Error.WriteLine("unknown scene " + args[0]); return 2; }
		var script = new SortedDictionary<int, List<string[]>>();
		// Without a script, or with a script that has no end line, the run lasts 600 frames.
		int end = 600;
		if (args.Length > 1)
		{
			end = int.MaxValue;
			foreach (var raw in File.ReadAllLines(args[1]))
			{
				// Text after '#' is dropped, and blank lines are skipped.
				var line = raw.Split('#')[0].Trim();
				if (line.Length == 0) continue;
				var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				// The first word is the frame, as in "120 key Space".
				int f = int.Parse(w[0]);
				// When several end lines appear, the earliest frame wins.
				if (w[1] == "end") { end = Math.Min(end, f); continue; }
				if (!script.ContainsKey(f)) script[f] = new List<string[]>();
				// Commands for the same frame are kept in file order.
				script[f].Add(w);
			}
			if (end == int.MaxValue) end = 600;
		}
		EngineHost.Output += l => Console.WriteLine(EngineHost.Frame + " " + l);
		EngineHost.Reset();
		EngineHost.Load(args[0]);
		// A command for frame end or later is never applied.
		for (int f = 0; f < end; f++)
		{
			List<string[]> cmds;
			if (script.TryGetValue(f, out cmds)) foreach (var c in cmds) Apply(c);
			EngineHost.Step();
		}
		return 0;
	}

	public static void Apply(string[] w)
	{
		switch (w[1])
		{
			// Enum.Parse throws on a key name that is not a KeyCode.
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[2])); break;
			case "release":
				int b;
				// A numeric argument releases that mouse button, and anything else is read as a
				// key name.
				if (int.TryParse(w[2], out b)) EngineHost.ReleaseMouse(b);
				else EngineHost.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), w[2]));
				break;
			case "mouse": EngineHost.MovePointer(float.Parse(w[2]), float.Parse(w[3])); break;
			case "press": EngineHost.PressMouse(int.Parse(w[2])); break;
			case "click": EngineHost.Click(w[2]); break;
			default: Console.Error.WriteLine("unknown command " + string.Join(" ", w)); break;
		}
	}
}
