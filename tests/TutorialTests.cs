using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The board game's tutorials, started from MainMenu's entries: each reaches its first drill and passes it on
// the asked input; tutorial 2's swap contest ends by the unit in front.
public class TutorialTests : IDisposable
{
	public void Dispose() { Tz3MainSystem.isTutorial = false; }

	static HostRun Start(string entry)
	{
		Tz3PlayerManager._1stUnit = "Zunu";
		Tz3PlayerManager._2ndUnit = "Coco";
		var run = new HostRun("MainMenu");
		EngineHost.MovePointer(10, 10);
		run.Step(30);
		run.Click(entry);
		return run;
	}

	static void Hold(HostRun run, int button, int frames) { EngineHost.PressMouse(button); run.Step(frames); EngineHost.ReleaseMouse(button); run.Step(); }

	// a left click (off the board) every half second until a bubble shows the line
	static void TalkTo(HostRun run, string line)
	{
		for (int i = 0; i < 200; i++)
		{
			run.Step(30);
			if (run.Has("text Line1: " + line)) return;
			Hold(run, 0, 1);
		}
		Assert.Fail("no bubble " + line);
	}

	// a drag over the board's cells, one a frame (BattleTests' mapping: 60 px a cell, screen 540 high)
	static void Drag(HostRun run, params int[] cells)
	{
		EngineHost.MovePointer((cells[0] % 9 + 4) * 60f, cells[0] / 9 * 60f + 30f);
		run.Step();
		EngineHost.PressMouse(0);
		foreach (var c in cells) { EngineHost.MovePointer((c % 9 + 4) * 60f, c / 9 * 60f + 30f); run.Step(); }
		EngineHost.ReleaseMouse(0);
		EngineHost.MovePointer(10, 10);
		run.Step();
	}

	[Fact]
	public void Tutorial1TalksThenWaitsForALineDrawn()
	{
		var run = Start("Tutorial1");
		TalkTo(run, "点にマウスを合わせ");
		Assert.True(run.Has("scene MainGame") && run.Has("text Line1: はい汎用的人間記号の") && run.Has("text Line2: 主張しとかないとな！"));
		Assert.Equal(("Stigma", "nISq"), (Tz3PlayerManager.Forward.name, Tz3PlayerManager.Back.name));
		Hold(run, 0, 1);
		run.Step(60);
		Hold(run, 0, 1);
		run.Step(60);
		Assert.False(run.Has("線がのびたぜ"));
		var grid = run.Find<Tz3GridManager>();
		int lit = Enumerable.Range(0, 81).Single(i => grid.grids[i].Core != 0);
		Drag(run, lit, lit % 9 < 8 ? lit + 1 : lit - 1);
		run.Step(30);
		Assert.True(run.Has("text Line1: 線がのびたぜ"));
	}

	[Fact]
	public void Tutorial2TalksThenSwapsOnTheRightButtonHeld()
	{
		var run = Start("Tutorial2");
		TalkTo(run, "早速やってみましょうかね");
		Assert.True(run.Has("text Line1: なんと応用編です"));
		Hold(run, 0, 1);
		run.Step(30);
		Hold(run, 1, 6);
		run.Step(90);
		Assert.False(run.Has("交代、俺が前に出た"));
		Assert.Equal("Stigma", Tz3PlayerManager.Forward.name);
		Hold(run, 1, 20);
		run.Step(70);
		Assert.True(run.Has("text Line1: 交代、俺が前に出た"));
		Assert.Equal("nISq", Tz3PlayerManager.Forward.name);
	}

	[Theory]
	[InlineData("nISq", "どうだ毒舌目玉よ", "おやおや口ほどにもない")]
	[InlineData("Stigma", "おやおや口ほどにもない", "どうだ毒舌目玉よ")]
	public void Tutorial2EndsByTheUnitInFront(string victim, string ending, string other)
	{
		var run = Start("Tutorial2");
		TalkTo(run, "早速やってみましょうかね");
		Hold(run, 0, 1);
		run.Step(30);
		Hold(run, 1, 20);
		TalkTo(run, "ではブーストを伴って");
		run.Step(30);
		// a line up column 3 across PracNorterm2 (cell 30), the right button held through the attack for nISq's boost
		var grid = run.Find<Tz3GridManager>();
		int n = Tz3PlayerManager.RecentCount;
		grid.grids[3].Core = grid.grids[3 + 9 * n].Core = 1;
		Drag(run, Enumerable.Range(0, n + 1).Select(i => 3 + 9 * i).ToArray());
		EngineHost.PressMouse(1);
		TalkTo(run, "ほーう");
		EngineHost.ReleaseMouse(1);
		TalkTo(run, "そこで俺のODを使う");
		run.Step(30);
		Hold(run, 0, 1);
		run.Step(4);
		Hold(run, 0, 1);
		TalkTo(run, "見事な殲滅");
		// the eight PracBlueThings fell to the OD and, carrying item -3, dropped nothing
		Assert.Equal(1, Tz3EnemyManager.nokori);
		Assert.DoesNotContain(EngineHost.Objects, g => g.GetComponent<Tz3ItemObject>() != null && g.activeInHierarchy);
		TalkTo(run, "というわけで");
		run.Step(30);
		Hold(run, 0, 1);
		run.Step(30);
		if (Tz3PlayerManager.Forward.name != victim) Hold(run, 1, 20);
		run.Step(1700);
		Assert.True(run.Has("text Line1: " + ending));
		Assert.False(run.Has(other));
		Assert.True(run.Has("text Caller: Game Over"));
		Assert.Equal("MainMenu", EngineHost.Scene);
	}
}
