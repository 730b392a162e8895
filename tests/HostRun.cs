/*
 * Wraps the static EngineHost for xUnit. Tests run one at a time because the host, its scene and
 * its output hook are shared by the whole process. Each new HostRun becomes the current sink,
 * resets the host and loads its scene. The hook, installed once, appends every printed line,
 * prefixed with the frame number, to the current run only.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs a scene through the host as the example does, keeping every printed line ("FRAME line").
public class HostRun
{
	/// <summary>
	/// Only the newest HostRun collects lines; older instances stop growing once another is built.
	/// </summary>
	static HostRun current;
	static bool hooked;
	public readonly List<string> Lines = new List<string>();

	public HostRun(string scene)
	{
		Game.Register();
		// The hooked flag keeps the handler to a single subscription; without it every new run
		// would add another copy of every line.
		if (!hooked) { hooked = true; EngineHost.Output += l => { if (current != null) current.Lines.Add(EngineHost.Frame + " " + l); }; }
		current = this;
		EngineHost.Reset();
		EngineHost.Load(scene);
	}

	public HostRun Step(int frames = 1) { EngineHost.Step(frames); return this; }
	public bool Has(string text) { return Lines.Any(l => l.Contains(text)); }
	/// <summary>
	/// A line counts as an error when its second space-separated word is "error", the word right
	/// after the frame number, as in "12 error …".
	/// </summary>
	public IEnumerable<string> Errors { get { return Lines.Where(l => l.Split(' ').Skip(1).FirstOrDefault() == "error"); } }
	public GameObject Find(string name) { return EngineHost.Objects.FirstOrDefault(g => g.name == name); }
	public T Find<T>() where T : Component { return EngineHost.Objects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null); }
	public void Click(string name) { EngineHost.Click(name); }
}
