/*
 * Plays the theater scenes through HostRun and follows the speech bubbles (Fukidasi clones) by the
 * text lines the run prints and the frames they carry. Helpers count bubbles, read a line's frame
 * number, make a left click spanning two frames, and instantiate actors from Resources. The
 * TalkManager tests add a manager with TheaterScenes.AddTalkManager and call Talk directly,
 * stepping frames so the bubbles update.
 */
using System.Linq;
using Theater;
using UnityEngine;
using Xunit;

public class TheaterTests
{
	static int Bubbles() { return EngineHost.Objects.Count(g => g.name == "Fukidasi(Clone)"); }
	/// <summary>
	/// Takes the first line containing the text and parses the frame number HostRun put in front of
	/// it; throws if no such line was printed.
	/// </summary>
	static int FrameOf(HostRun run, string text) { var l = run.Lines.First(x => x.Contains(text)); return int.Parse(l.Split(' ')[0]); }
	/// <summary>
	/// The press and the release land on separate frames, two frames in all.
	/// </summary>
	static void LeftClick(HostRun run) { EngineHost.PressMouse(0); run.Step(); EngineHost.ReleaseMouse(0); run.Step(); }
	static Actor NewActor(string name) { return Object.Instantiate(Resources.Load<GameObject>("Actors/" + name)).GetComponent<Actor>(); }

	[Fact]
	public void TheaterSelectPlaysTheScriptClickByClickAndComesBack()
	{
		var run = new HostRun("TheaterSelect").Step(2);
		run.Click("Play");
		// 100 frames let TheaterSelect load NewTheaterSystem and place the actors.
		run.Step(100);
		Assert.True(run.Has("scene NewTheaterSystem"));
		Transform zunu = run.Find("Zunu(Clone)").transform, tre = run.Find("TRE(Clone)").transform;
		Assert.Equal(new Vector3(-1, 0, 0), zunu.position);
		Assert.Equal(new Vector3(1, 0, 0), tre.position);
		// TRE stands on the right, mirrored with x scale -1 and rightMode set; Zunu, on the left,
		// is neither.
		Assert.Equal(-1f, tre.localScale.x);
		Assert.True(tre.GetComponent<Actor>().rightMode);
		Assert.False(zunu.GetComponent<Actor>().rightMode);
		run.Step(130);
		Assert.True(run.Has("text Line1: Welcome to the theater"));
		// The first bubble is parented to TRE, the speaker of the first line.
		Assert.Equal(tre, run.Find("Fukidasi(Clone)").transform.parent);
		run.Step(60);
		// Sixty more frames pass without the next line, so the script waits for a click.
		Assert.False(run.Has("A plain script"));
		LeftClick(run);
		run.Step(20);
		// After the click a two-line text plays with the text++ sound, and the bubble moves to
		// Zunu.
		Assert.True(run.Has("text Line1: A plain script") && run.Has("text Line2: for a plain stage") && run.Has("sound text++"));
		Assert.Equal(zunu, run.Find("Fukidasi(Clone)").transform.parent);
		LeftClick(run);
		run.Step(20);
		Assert.True(run.Has("text Line3: a click for each"));
		// Each new line reuses or replaces the bubble, so only one exists.
		Assert.Equal(1, Bubbles());
		LeftClick(run);
		run.Step(20);
		Assert.True(run.Has("text Line1: And the curtain falls"));
		LeftClick(run);
		run.Step(60);
		// After the last click the curtain shows while the scene is still NewTheaterSystem; 70
		// frames later the run is back at TheaterSelect.
		Assert.True(run.Find("Curtain").GetComponent<MeshRenderer>().enabled);
		Assert.Equal("NewTheaterSystem", EngineHost.Scene);
		run.Step(70);
		Assert.Equal("TheaterSelect", EngineHost.Scene);
		Assert.Empty(run.Errors);
	}

	[Fact]
	public void EscapeLeavesTheTheaterAtOnceAndTheSelectForTheMainMenu()
	{
		var run = new HostRun("TheaterSelect").Step(2);
		run.Click("Play");
		run.Step(100);
		// The key is released for a frame between the two presses, so the second press is seen as
		// a new one.
		EngineHost.PressKey(KeyCode.Escape);
		run.Step();
		Assert.Equal("TheaterSelect", EngineHost.Scene);
		EngineHost.ReleaseKey(KeyCode.Escape);
		run.Step();
		EngineHost.PressKey(KeyCode.Escape);
		run.Step();
		Assert.Equal("MainMenu", EngineHost.Scene);
	}

	[Theory]
	[InlineData("Theater0", "text Line1: test", "text Line1: ここで", 114, "text Line1: ……左様か", 10)]
	[InlineData("Theater1", "text Line1: 紹介も一区切り", "text Line1: 次回以降は広報的放送を", 156, "text Line1: 我等の知るプロットデバイスに", 35)]
	public void TheatersPlayTheirTalkInOrderAndCloseTheBubbles(string scene, string first, string second, int held, string last, int talks)
	{
		var run = new HostRun(scene);
		// Steps until the first line has been printed, giving up after 600 frames.
		for (int i = 0; i < 600 && !run.Has(first); i++) run.Step();
		run.Step(); // the bubble lays itself out in Start, the frame after it opens
		// The first bubble faces the middle of the stage: mirrored, and never offset outward, when its speaker stands on the right.
		Transform bubble = run.Find("Fukidasi(Clone)").transform;
		// A bubble whose speaker stands right of the origin has a negative x scale on its first
		// child; otherwise the scale is positive.
		Assert.Equal(bubble.parent.position.x > 0, bubble.GetChild(0).localScale.x < 0);
		// The product of the bubble's local x and the speaker's x is never positive, so the bubble
		// sits at 0 or toward the origin.
		Assert.False(bubble.localPosition.x * bubble.parent.position.x > 0);
		run.Step(9000);
		// held is the frame gap between the first and second lines: 114 in Theater0 and 156 in
		// Theater1.
		Assert.Equal(held, FrameOf(run, second) - FrameOf(run, first));
		Assert.True(FrameOf(run, last) > FrameOf(run, second));
		// talks counts the printed lines ending in " phase1": 10 and 35.
		Assert.Equal(talks, run.Lines.Count(l => l.EndsWith(" phase1")));
		Assert.Equal(0, Bubbles());
		Assert.Empty(run.Errors);
	}

	[Fact]
	public void TalkManagerReplacesASpeakersTextAndResetClosesTheOthers()
	{
		var run = new HostRun("TheaterSelect");
		TheaterScenes.AddTalkManager(null);
		Actor zunu = NewActor("Zunu"), tre = NewActor("TRE");
		Assert.NotNull(TalkManager.Talk("one", zunu));
		// A second Talk to the same speaker returns null and only replaces the text in that
		// speaker's open bubble.
		Assert.Null(TalkManager.Talk("two", zunu));
		run.Step(30);
		Assert.True(run.Has("text Line1: two"));
		Assert.Equal(1, Bubbles());
		TalkManager.Talk("three", tre);
		run.Step(30);
		Assert.Equal(tre.transform, run.Find("Fukidasi(Clone)").transform.parent);
		Assert.Equal(1, Bubbles());
		// Passing false leaves TRE's bubble open beside Zunu's new one, giving two.
		TalkManager.Talk("four", zunu, false);
		run.Step(30);
		Assert.Equal(2, Bubbles());
		TalkManager.Clear();
		run.Step(30);
		Assert.Equal(0, Bubbles());
	}

	[Fact]
	public void FukidasiLaysOutOneToThreeLines()
	{
		new HostRun("TheaterSelect");
		TheaterScenes.AddTalkManager(null);
		var zunu = NewActor("Zunu");
		// Child 1 of the returned bubble holds the three TextMesh lines, which later Talk calls
		// reuse.
		var master = TalkManager.Talk("a\nbb\nccc", zunu).transform.GetChild(1);
		var lines = Enumerable.Range(0, 3).Select(i => master.GetChild(i).GetComponent<TextMesh>()).ToArray();
		// Three lines sit 4 apart around 0 (4, 0, -4); two lines sit at 2 and -2 with the third
		// hidden.
		Assert.Equal(new[] { 4f, 0f, -4f }, lines.Select(t => t.transform.localPosition.y));
		TalkManager.Talk("one\ntwo", zunu);
		Assert.Equal(new[] { 2f, -2f }, lines.Take(2).Select(t => t.transform.localPosition.y));
		Assert.False(lines[2].gameObject.activeSelf);
		TalkManager.Talk("a single line", zunu);
		// A single line sits at the origin, and the now inactive second line is left at (-5.1,
		// -4), since 6 × 0.85 = 5.1.
		Assert.Equal(Vector3.zero, lines[0].transform.localPosition);
		Assert.Equal(new Vector3(-6 * 0.85f, -4, 0), lines[1].transform.localPosition);
		Assert.Equal(new[] { true, false, false }, lines.Select(t => t.gameObject.activeSelf));
	}
}
