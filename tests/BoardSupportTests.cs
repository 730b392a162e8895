/*
 * Drives the board game's support components through HostRun and reads either component state or
 * the lines the run prints. A Rez-only scene, registered on the fly, plays the drug_festival beat
 * clock. A scene built around Tz3EnemyManager receives Ozo clones at 40. The UnitSelect scene
 * checks the Decide button's dim state. RezRun and OzoRun register their scene before building the
 * HostRun, whose constructor loads it by name, and only then touch the components' statics.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The board game's support classes: Rez's beat clock, Ozo's stay on the board, Tz3Button's disabled state.
public class BoardSupportTests
{
	/// <summary>
	/// The scene is registered before the HostRun exists, because the constructor resets the host
	/// and loads the scene by that name; LoadJson and Run follow on the loaded scene.
	/// </summary>
	static HostRun RezRun()
	{
		EngineHost.RegisterScene("BoardTestRez", () => Build.Obj("Rez").AddComponent<Rez>());
		var run = new HostRun("BoardTestRez");
		Rez.LoadJson("drug_festival");
		Rez.Run();
		return run;
	}

	[Fact]
	public void RezPulsesNestBySixteenthsOfTheBar()
	{
		var run = RezRun();
		var p16 = new List<bool>();
		var bars = 0;
		for (var f = 0; f < 120; f++)
		{
			run.Step();
			if (Rez.GetPulse(1)) bars++;
			// On a frame without a sixteenth pulse the eighth pulse must be off too, so eighths
			// only ever fall on sixteenth boundaries; only boundary frames are recorded in p16.
			if (!Rez.GetPulse(16)) { Assert.False(Rez.GetPulse(8)); continue; }
			p16.Add(Rez.GetPulse(8));
		}
		// 140 beats a minute: a bar is 240/140 s, about 103 frames, so 120 frames cross 19 sixteenths.
		Assert.Equal(19, p16.Count);
		// Every other sixteenth is also an eighth, starting with the first: boundaries 0, 2, 4 …
		// 18 record true and the odd ones false.
		Assert.Equal(Enumerable.Range(0, 19).Select(i => i % 2 == 0), p16);
		// Of the 19 boundaries, 0 and 16 start a bar, so the bar pulse is seen twice.
		Assert.Equal(2, bars);
		Assert.True(run.Has("sound drug_festival_a1"));
	}

	[Fact]
	public void RezSetTaskPlaysOnTheNextBoundaryAndCapsItsQueue()
	{
		var run = RezRun();
		run.Step(2);
		// Three identical Cursor requests on the sixteenth grid with a cap of 2; the assertions
		// below expect only two of them to play.
		Rez.SetTask("Cursor", 16, 2);
		Rez.SetTask("Cursor", 16, 2);
		Rez.SetTask("Cursor", 16, 2);
		// Finish goes on the bar grid with a cap far above what is queued, so only its timing is
		// under test.
		Rez.SetTask("Finish", 1, 999);
		var cursor = new List<bool>();
		for (var f = 0; f < 110; f++)
		{
			// Only the lines printed during this one frame are compared with this frame's pulses.
			var n = run.Lines.Count;
			run.Step();
			var heard = run.Lines.Skip(n).ToList();
			// On a sixteenth boundary, note whether the cursor sound played; off a boundary
			// nothing at all may be printed.
			if (Rez.GetPulse(16)) cursor.Add(heard.Any(l => l.EndsWith("sound drug_festival_cursor")));
			else Assert.Empty(heard);
			// The finish sound is heard on exactly the frames that carry a bar pulse.
			Assert.Equal(Rez.GetPulse(1), heard.Any(l => l.EndsWith("sound drug_festival_finish")));
		}
		// one Cursor a boundary, the third dropped; Finish waits for the bar (the 16th boundary).
		Assert.Equal(new[] { true, true }, cursor.Take(2));
		// The third queued Cursor never plays, even on later boundaries.
		Assert.Equal(2, cursor.Count(c => c));
		Assert.Equal(1, run.Lines.Count(l => l.EndsWith("sound drug_festival_finish")));
	}

	/// <summary>
	/// Ozo template, set up inactive by the OzoRun scene builder; each test clones it with
	/// Object.Instantiate.
	/// </summary>
	static Ozo ozoOrg;

	static HostRun OzoRun()
	{
		// The builder adds a factory and an inactive shield quad, passed to the enemy manager as
		// shieldOrg. It also adds an inactive Ozo quad with 1 HP, a 1×1 size, one damage point at
		// 0 and no weak points.
		EngineHost.RegisterScene("BoardTestOzo", () =>
		{
			Build.Add<Tz3Factory>(Build.Obj("Factory"));
			var shield = Build.Quad("Shield");
			shield.SetActive(false);
			var ozo = Build.Quad("Ozo");
			ozo.SetActive(false);
			ozoOrg = Build.Add<Ozo>(ozo, "maxHP", 1, "w", 1, "h", 1, "damagePoint", new[] { 0 }, "weakPoint", new int[0]);
			Build.Add<Tz3EnemyManager>(Build.Obj("Enemies"), "shieldOrg", shield);
		});
		// One step lets the scene's components start before a test reads them.
		return new HostRun("BoardTestOzo").Step();
	}

	[Fact]
	public void OzoTakesNoDamageButCountsAndLeavesAtItsNextTurn()
	{
		var run = OzoRun();
		var manager = run.Find<Tz3EnemyManager>();
		var ozo = Object.Instantiate(ozoOrg);
		Tz3EnemyManager.InsertEnemy(ozo, 40);
		run.Step();
		// An attacker with 10 at 40 reports 10. Yet Damage returns false, Ozo stays alive, and the
		// manager already counts the board as eliminated.
		Assert.Equal(10, Tz3EnemyManager.AttackerCall(40, new Tz3Attacker(new[] { new Pts(0, 0) }, 10, 0)));
		Assert.False(ozo.Damage(10, 40, 0, 0));
		Assert.False(ozo.isDead);
		Assert.True(manager.isEliminated);
		// The turn runs as a coroutine. Five frames later the clone is destroyed, which a Unity
		// object shows by comparing equal to null.
		manager.StartCoroutine(manager.TurnEnemy(false));
		run.Step(5);
		Assert.True(ozo == null);
	}

	[Fact]
	public void OzoMadeEternalStaysThroughTurns()
	{
		var run = OzoRun();
		var manager = run.Find<Tz3EnemyManager>();
		var ozo = Object.Instantiate(ozoOrg);
		Tz3EnemyManager.InsertEnemy(ozo, 40);
		// OzoEternal is called after the clone is inserted; with it, two full turns leave the
		// clone in place and alive.
		Tz3EnemyManager.OzoEternal();
		manager.StartCoroutine(manager.TurnEnemy(false));
		run.Step(5);
		manager.StartCoroutine(manager.TurnEnemy(false));
		run.Step(5);
		Assert.False(ozo == null);
		Assert.False(ozo.isDead);
	}

	[Fact]
	public void UnitSelectDecideIsDimAndIgnoresClicksUntilTwoUnitsArePicked()
	{
		// Two steps let UnitSelect set up its buttons before they are read.
		var run = new HostRun("UnitSelect").Step(2);
		var decide = run.Find("Decide");
		// A _Dim of 1 marks Decide as dimmed while fewer than two units are picked. It drops to 0
		// once Stigma and nISq are chosen.
		Assert.Equal(1f, decide.GetComponent<Renderer>().material.GetFloat("_Dim"));
		run.Click("Decide");
		// A full second after the click Decide is still active and no StageSelect load was
		// printed, so the click was ignored.
		run.Step(60);
		Assert.True(decide.activeInHierarchy);
		Assert.False(run.Has("scene StageSelect"));
		run.Click("Stigma");
		run.Step();
		run.Click("nISq");
		run.Step(2);
		Assert.Equal(0f, decide.GetComponent<Renderer>().material.GetFloat("_Dim"));
		run.Click("Decide");
		run.Step(2);
		// Decide closes the menu and the icons, then leaves half a second later.
		Assert.False(decide.activeInHierarchy);
		// The icon is captured before stepping, so its phase can be read after the menu closes.
		var icon = run.Find("Icons").transform.GetChild(0).GetComponent<Renderer>();
		run.Step(20);
		// The icon's phase has reached 0 within 20 frames, ahead of the scene change ten frames
		// later.
		Assert.Equal(0f, icon.material.GetFloat("_Phase"));
		run.Step(10);
		Assert.True(run.Has("scene StageSelect"));
		Assert.Empty(run.Errors);
	}
}
