/*
 * Walks the board game's menu scenes by clicks and frame steps. Each test checks the current
 * scene, the static picks held in Tz3PlayerManager, Tz3MainSystem and Tz3Utility, and Decide's
 * _Dim value. Those statics outlive a test, so tests that depend on them set or clear them before
 * loading a scene. Dim and Models read a button's dim and count spawned unit models.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The board game's menus: Title, MainMenu, UnitSelect, StageSelect.
public class MenuTests
{
	static float Dim(HostRun run, string button) { return run.Find(button).GetComponent<Renderer>().material.GetFloat("_Dim"); }
	/// <summary>
	/// Counts objects named after the unit that carry a Tz3Player: 1 means the picked unit's model
	/// was spawned once, 0 that none is present.
	/// </summary>
	static int Models(string unit) { return EngineHost.Objects.Count(g => g.name == unit && g.GetComponent<Tz3Player>() != null); }

	[Fact]
	public void PlayerGoesFromTitleToTheGame()
	{
		// The unit picks are static and keep earlier tests' values, so both are cleared first.
		Tz3PlayerManager._1stUnit = Tz3PlayerManager._2ndUnit = null;
		var run = new HostRun("Title").Step(150);
		Assert.True(run.Has("text PressStart: Click to start"));
		run.Click("PressStart");
		run.Step(60);
		Assert.Equal("MainMenu", EngineHost.Scene);
		Assert.Equal("BackWalker", Tz3MainSystem.skinName);
		run.Click("Units");
		run.Step(40);
		Assert.Equal("UnitSelect", EngineHost.Scene);
		run.Click("Stigma"); run.Step(5);
		run.Click("nISq"); run.Step(5);
		// The first click fills _1stUnit and the second fills _2ndUnit.
		Assert.Equal(("Stigma", "nISq"), (Tz3PlayerManager._1stUnit, Tz3PlayerManager._2ndUnit));
		// Picking Stigma spawned exactly one Tz3Player model named Stigma.
		Assert.Equal(1, Models("Stigma"));
		run.Click("DatailButton(Clone)"); run.Step(2);
		// Opening the detail panel hides Decide and prints the unit's name and life; clicking Name
		// then deactivates the Datailer panel.
		Assert.False(run.Find("Decide").activeInHierarchy);
		Assert.True(run.Has("text Name: Stigma"));
		Assert.True(run.Has("text Life: Life : "));
		run.Click("Name"); run.Step(2);
		Assert.False(run.Find("Datailer").activeSelf);
		run.Click("Decide"); run.Step(40);
		Assert.Equal("StageSelect", EngineHost.Scene);
		// 95 frames let the stage choice load the normal json and print the MainGame load.
		run.Click("Normal"); run.Step(95);
		Assert.Equal("normal", Tz3MainSystem.json.name);
		Assert.True(run.Has("scene MainGame"));
		Assert.Empty(run.Errors);
	}

	[Fact]
	public void UnitPicksTakeTwoDistinctUnitsUntilCancel()
	{
		Tz3PlayerManager._1stUnit = Tz3PlayerManager._2ndUnit = null;
		var run = new HostRun("UnitSelect").Step(2);
		Assert.Equal(1f, Dim(run, "Decide"));
		run.Click("Stigma"); run.Step();
		// Clicking the same unit twice leaves the second slot empty and does not spawn a second
		// model.
		run.Click("Stigma"); run.Step();
		Assert.Null(Tz3PlayerManager._2ndUnit);
		Assert.Equal(1, Models("Stigma"));
		// With only one pick, Decide leaves the run in UnitSelect.
		run.Click("Decide"); run.Step(40);
		Assert.Equal("UnitSelect", EngineHost.Scene);
		run.Click("Zunu"); run.Step();
		// With both slots full a third pick is ignored: the slots keep Stigma and Zunu, no TRE
		// model appears, and Decide is lit.
		run.Click("TRE"); run.Step();
		Assert.Equal("Zunu", Tz3PlayerManager._2ndUnit);
		Assert.Equal(0, Models("TRE"));
		Assert.Equal(0f, Dim(run, "Decide"));
		// Cancel removes both models, dims Decide again and clears Stigma's _Selected flag, so
		// picks then fill from the first slot again.
		run.Click("Cancel"); run.Step(2);
		Assert.Equal(0, Models("Stigma") + Models("Zunu"));
		Assert.Equal(1f, Dim(run, "Decide"));
		Assert.Equal(0, run.Find("Stigma").GetComponent<Renderer>().material.GetInt("_Selected"));
		run.Click("TRE"); run.Step();
		run.Click("Stigma"); run.Step();
		Assert.Equal(("TRE", "Stigma"), (Tz3PlayerManager._1stUnit, Tz3PlayerManager._2ndUnit));
		run.Click("Back"); run.Step(40);
		Assert.Equal("MainMenu", EngineHost.Scene);
	}

	[Fact]
	public void EachStageSetsTheGameAndIsTakenOnce()
	{
		foreach (var (button, file, ultra, mission) in new[] { ("Normal", "normal", false, "Proto-Normal"), ("Hard", "hard", false, "Proto-Hard"), ("Ultra", "hard", true, "Proto-Ultra") })
		{
			// ultra starts as the opposite of the expected value, so the assertion proves that the
			// stage click set it.
			Tz3Utility.ultra = !ultra;
			var run = new HostRun("StageSelect").Step(2);
			run.Click(button); run.Step();
			// A second stage button is clicked one frame after the first. The asserted values
			// belong to the first button, so the later click is ignored.
			run.Click(button == "Normal" ? "Hard" : "Normal"); run.Step(60);
			Assert.Equal((file, ultra, mission, false), (Tz3MainSystem.json.name, Tz3Utility.ultra, Tz3Utility.missionName, Tz3MainSystem.isTutorial));
			// The Help text is empty once a stage has been taken.
			Assert.Equal("", run.Find("Help").GetComponent<TextMesh>().text);
			run.Step(30);
			Assert.True(run.Has("scene MainGame"));
		}
		var back = new HostRun("StageSelect").Step(2);
		back.Click("Back"); back.Step(40);
		Assert.Equal("UnitSelect", EngineHost.Scene);
		back = new HostRun("StageSelect").Step(2);
		// Escape held for one frame leaves StageSelect for UnitSelect, as the Back button does.
		EngineHost.PressKey(KeyCode.Escape); back.Step(1);
		EngineHost.ReleaseKey(KeyCode.Escape);
		Assert.Equal("UnitSelect", EngineHost.Scene);
	}

	[Fact]
	public void MainMenuLeadsToTutorialsAndTheater()
	{
		foreach (var n in new[] { 1, 2 })
		{
			var run = new HostRun("MainMenu").Step(2);
			// Clicking a tutorial entry and then Units goes straight to MainGame in tutorial mode
			// with that number, and UnitSelect is never loaded.
			run.Click("Tutorial" + n); run.Step();
			run.Click("Units"); run.Step(95);
			Assert.Equal((true, n), (Tz3MainSystem.isTutorial, Tz3MainSystem.tutorialNum));
			Assert.True(run.Has("scene MainGame"));
			Assert.False(run.Has("scene UnitSelect"));
		}
		var theater = new HostRun("MainMenu").Step(2);
		theater.Click("Theater"); theater.Step(40);
		Assert.True(theater.Has("scene TheaterSelect"));
	}
}
