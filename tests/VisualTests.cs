/*
 * Checks numbers computed by the game's visual components: generated meshes, animated looks,
 * effects and cameras. Most tests start MainGame through Battle with two picked units and the main
 * system's coroutines stopped. They then step frames and compare material floats, transforms and
 * mesh data with closed formulas. Values that change on a coarse tick are matched with Recent
 * against the last eight frame times. Width-map textures come from Span.
 */
using System;
using System.Linq;
using MGB;
using Theater;
using UnityEngine;
using Xunit;

// The procedural meshes, the looks that animate the units, the effects and the cameras: the values each computes.
public class VisualTests
{
	// MainGame with two units and its battle loop stopped; the units are cloned, not yet started
	static HostRun Battle(string first, string second = "nISq")
	{
		// Statics left by earlier tests are reset, so MainGame starts as a plain battle: no stage
		// json, no tutorial, not ultra, enemyTime off.
		Tz3MainSystem.json = null; Tz3MainSystem.isTutorial = false; Tz3Utility.ultra = false; Tz3Enemy.enemyTime = false;
		Tz3PlayerManager._1stUnit = first; Tz3PlayerManager._2ndUnit = second;
		var run = new HostRun("MainGame").Step();
		// Stopping the main system's coroutines after the first frame halts the battle loop, so
		// units and effects can be driven by hand.
		run.Find<Tz3MainSystem>().StopAllCoroutines();
		return run;
	}
	// a value set on a 0.1 s (or 0.075 s) tick: f of the time of one of the last frames
	static bool Recent(float v, Func<float, float> f, float tol = 1e-3f) { return Enumerable.Range(0, 8).Any(k => Mathf.Abs(v - f(Time.time - k / 60f)) < tol); }
	static Material Mat(GameObject g) { return g.GetComponent<Renderer>().material; }
	static Mesh MeshOf(GameObject g) { return g.GetComponent<MeshFilter>().mesh; }
	static Texture2D Span(int width, int from, int to)
	{
		var t = new Texture2D(width, 2);
		// Indices run over both rows, so with from and to below the width only row 0 becomes
		// opaque. For example, Span(10, 2, 7) makes row 0 opaque at x 2 to 7 and leaves row 1
		// clear.
		t.SetPixels(Enumerable.Range(0, width * 2).Select(i => i >= from && i <= to ? Color.white : Color.clear).ToArray());
		return t;
	}

	// ---- meshes

	[Fact]
	public void LycoritaBuildsItsGridAndFeedsBothFacesTheWidthOfItsOpaqueSpan()
	{
		var run = Battle("Lycorita");
		Build.Set(run.Find<Lycorita>(), "widthMapSrc", Span(16, 4, 11));
		run.Step(8);
		GameObject outer = run.Find("Outer"), inner = run.Find("Inner");
		// An 11×11 vertex grid gives 121 vertices and 10×10 quads of two triangles, 600 indices;
		// the last quad joins vertices 108, 109, 119 and 120.
		Assert.Equal(121, MeshOf(outer).vertices.Length);
		Assert.Equal(600, MeshOf(outer).triangles.Length);
		Assert.Equal(new[] { 108, 109, 119, 119, 109, 120 }, MeshOf(outer).triangles.Skip(594));
		Assert.Same(MeshOf(outer), MeshOf(inner));
		// The final vertex lies within 0.0075 of the corner (0.5, 0.5, 0).
		Assert.True((MeshOf(outer).vertices[120] - new Vector3(0.5f, 0.5f, 0)).magnitude <= 0.0075f);
		var row = ((Texture2D)Mat(outer).GetTexture("_WidthMap")).GetPixels();
		// r is (11-4)/16-0.01, g is 0.75 of r, b is the span's middle 7.5/16, and a is 0.5; the
		// clear second row gives r of -0.01.
		Assert.Equal(new Color(7 / 16f - 0.01f, (7 / 16f - 0.01f) * 0.75f, 7.5f / 16, 0.5f), row[0]);
		Assert.Equal(-0.01f, row[1].r, 4);
		Assert.Same(Mat(outer).GetTexture("_WidthMap"), Mat(inner).GetTexture("_WidthMap"));
		// The outer face draws at order 30 and the inner at 10, with _Rank 10 and -10.
		Assert.Equal((30, 10, 10, -10), (outer.GetComponent<Renderer>().sortingOrder, inner.GetComponent<Renderer>().sortingOrder, Mat(outer).GetInt("_Rank"), Mat(inner).GetInt("_Rank")));
		Assert.Equal((0.5f, -0.25f, 20), (Mat(outer).GetFloat("_Center"), Mat(inner).GetFloat("_Rotate"), run.Find("Eye").GetComponent<Renderer>().sortingOrder));
		Assert.Equal(15f, run.Find("Body").transform.localEulerAngles.y, 3);
	}

	[Fact]
	public void SimpleMgbSetsItsMapsOnceAndALegReadsItsHalfAndItsSideMap()
	{
		var run = new HostRun("TopMenu");
		Renderer outer = Build.Quad("Outer").GetComponent<Renderer>(), inner = Build.Quad("Inner").GetComponent<Renderer>();
		// A right-leg SimpleMGB with a width span of 2 to 7 and a side span of 1 to 8, on 10-wide
		// rows.
		Build.Add<SimpleMGB>(Build.Obj("Leg"), "pattern", CylPattern.RightLeg, "widthMapSrc", Span(10, 2, 7), "sideMapSrc", Span(10, 1, 8),
			"outerRenderer", outer, "innerRenderer", inner);
		run.Step(30);
		var m = MeshOf(outer.gameObject);
		Assert.Equal((121, 600), (m.vertices.Length, m.triangles.Length));
		Assert.Equal(new[] { 108, 109, 119, 119, 109, 120 }, m.triangles.Skip(594));
		// Here the last vertex lands on the corner exactly, where Lycorita's only came within a
		// tolerance.
		Assert.Equal(new Vector3(0.5f, 0.5f, 0), m.vertices[120]);
		var row = ((Texture2D)outer.material.GetTexture("_WidthMap")).GetPixels()[0];
		// r is 0.19, as for the right leg built in MgbTests; g, 0.69, equals the side span's width
		// (8-1)/10-0.01.
		Assert.Equal(new Color(0.19f, 0.69f, 0.6f, 0.45f), row);
		Assert.Equal((0.55f, 30, 10), (inner.material.GetFloat("_Center"), outer.sortingOrder, inner.sortingOrder));
		// _Rotate stays 0 on this leg, while Lycorita's inner face got -0.25.
		Assert.Equal(0f, outer.material.GetFloat("_Rotate"));
	}

	[Fact]
	public void TresTeethAre169VertexCapsAndTheOtherToothWobbles()
	{
		var run = new HostRun("Theater1").Step(20);
		var m = MeshOf(run.Find("Tooth"));
		// 169 vertices and 288 triangles (864 indices). Vertex 84, the middle one, is the apex at
		// height √3/2 with UV (0.5, 0.5).
		Assert.Equal((169, 864), (m.vertices.Length, m.triangles.Length));
		Assert.Equal(new Vector3(0, Mathf.Sqrt(3) / 2, 0), m.vertices[84]);
		Assert.Equal(new Vector2(0.5f, 0.5f), m.uv[84]);
		Assert.Equal(new Vector2(0, 0.5f), m.uv[0]);
		// Every one of the 169 normals has unit length.
		Assert.Equal(169, m.normals.Count(n => Mathf.Abs(n.magnitude - 1) < 1e-4f));
		var other = run.Find("OtherTooth").transform;
		int turns = 0;
		for (int i = 0; i < 20; i++)
		{
			var q = other.localRotation;
			run.Step();
			// Frames where the rotation did not change are skipped. On a changed frame the new
			// rotation is the old one times an Euler turn of 4.5 × (cos t, cos 1.5t, cos 2t) at
			// that frame's time.
			if (Quaternion.Angle(q, other.localRotation) < 1e-4f) continue;
			float t = Time.time;
			Assert.True(Quaternion.Angle(q * Quaternion.Euler(4.5f * new Vector3(Mathf.Cos(t), Mathf.Cos(1.5f * t), Mathf.Cos(2 * t))), other.localRotation) < 0.01f);
			turns++;
		}
		// Only 4 of the 20 frames change the rotation, so it moves on a tick rather than every
		// frame.
		Assert.Equal(4, turns);
	}

	[Fact]
	public void TheSkinIsATubeAlongZWithItsTextureWrappedRoundIt()
	{
		var run = Battle("Stigma").Step();
		var m = run.Find<BackWalker>().GetComponentInChildren<MeshFilter>().mesh;
		// 10 vertices and 8 triangles: four sides of two triangles each. Vertex 8 repeats vertex 0
		// so the wrap closes with its own UV, and vertex 9's UV reaches (4, 16).
		Assert.Equal((10, 24), (m.vertices.Length, m.triangles.Length));
		Assert.Equal(new[] { 0, 2, 1, 1, 2, 3 }, m.triangles.Take(6));
		Assert.Equal(new Vector3(-1, -1, 16), m.vertices[1]);
		Assert.Equal(m.vertices[0], m.vertices[8]);
		Assert.Equal(new Vector2(4, 16), m.uv[9]);
	}

	[Fact]
	public void MorphWorkerKeepsAFlatMeshOnItsPointsAndItsUvWhereItBegan()
	{
		var run = new HostRun("TopMenu");
		var quad = Build.Quad("Skin", null, 1, 0, 0);
		var pts = new[] { Build.Obj("A", null, 1, 0, 3), Build.Obj("B", null, 1.2f, 0), Build.Obj("C", null, 1, 0.3f) }.Select(g => g.transform).ToArray();
		Build.Add<MorphWorker>(Build.Obj("Morph"), "points", pts, "tris", new[] { new Vector3(0, 1, 2.9f) }, "myMesh", quad.GetComponent<MeshFilter>());
		run.Step();
		var m = MeshOf(quad);
		// Vertices are the points' positions relative to the skin at (1, 0, 0), with z flattened:
		// A at (1, 0, 3) gives 0, and B at (1.2, 0) gives (0.2, 0, 0).
		Assert.Equal(new[] { Vector3.zero, new Vector3(0.2f, 0, 0), new Vector3(0, 0.3f, 0) }, m.vertices.Select(v => new Vector3((float)Math.Round(v.x, 4), (float)Math.Round(v.y, 4), v.z)));
		Assert.Equal(new[] { 0, 1, 2 }, m.triangles);
		pts[2].position += Vector3.up * 0.1f;
		run.Step();
		Assert.Equal(0.4f, MeshOf(quad).vertices[2].y, 4);
		// Raising C by 0.1 moves its vertex to y 0.4, while its UV stays at (0.5, 0.8), the value
		// from the first build.
		Assert.Equal(new Vector2(0.5f, 0.8f), MeshOf(quad).uv[2]);
	}

	[Fact]
	public void OvalizerColoursOneFaceOfItsCubeWhiteAndPulses()
	{
		var run = Battle("Ovalizer").Step(20);
		var body = run.Find<Ovalizer>().gameObject;
		var c = MeshOf(body).colors;
		Assert.Equal(24, c.Length);
		// Only the first four of the cube's 24 vertex colours are white, which is one face.
		Assert.All(c.Take(4), x => Assert.Equal(Color.white, x));
		Assert.All(c.Skip(4), x => Assert.Equal(Color.black, x));
		// _MyTime follows (3t) mod 2, and the body bobs by 0.02 sin 2t.
		Assert.True(Recent(Mat(body).GetFloat("_MyTime"), t => t * 3 % 2));
		Assert.True(Recent(body.transform.localPosition.y, t => Mathf.Sin(t * 2) * 0.02f, 1e-5f));
	}

	// ---- looks that animate

	[Fact]
	public void CocoBobsAndSwaysAndMoldRaisesTwoOfItsFires()
	{
		var run = Battle("Coco", "Mold").Step(25);
		var body = run.Find<Coco>().transform.GetChild(0);
		// The body's z angle is 9 + cos 2t degrees and its y is 0.01 sin 2t. Mold's Fire1 and
		// Fire2 get order 1 while Fire3 stays at 0.
		Assert.True(Recent(body.localEulerAngles.z, t => 9 + Mathf.Cos(t * 2)));
		Assert.True(Recent(body.localPosition.y, t => Mathf.Sin(t * 2) * 0.01f, 1e-5f));
		Assert.Equal(new[] { 1, 1, 0 }, new[] { "Fire1", "Fire2", "Fire3" }.Select(n => run.Find(n).GetComponent<Renderer>().sortingOrder));
	}

	[Fact]
	public void AUnitsVisualHoldsItsOrderAndFloats()
	{
		var run = Battle("Stigma").Step(30);
		var v = Tz3PlayerManager.Forward.transform.GetChild(0);
		Assert.Equal(3, v.GetComponent<Renderer>().sortingOrder);
		// The visual draws at order 3 and floats by 0.025 sin πt, a two-second period.
		Assert.True(Recent(v.localPosition.y, t => Mathf.Sin(t * Mathf.PI) * 0.025f, 1e-5f));
	}

	[Fact]
	public void NisqBlinksInFourSteps()
	{
		var run = Battle("Stigma");
		// _Eye is sampled for 24 frames and rounded to three places; keeping only changes gives
		// 0.5, 0.354, 0, 0.354, 0.5.
		var seen = Enumerable.Range(0, 24).Select(i => { run.Step(); return (float)Math.Round(Mat(Tz3PlayerManager.Back.transform.GetChild(0).gameObject).GetFloat("_Eye"), 3); }).ToList();
		var steps = seen.Where((x, i) => i == 0 || x != seen[i - 1]).ToArray();
		Assert.Equal(new[] { 0.5f, 0.354f, 0f, 0.354f, 0.5f }, steps);
	}

	[Fact]
	public void TreTiltsItsHeadAndOpensItsJawsTogether()
	{
		var run = new HostRun("Theater1").Step(30);
		// MasRot2 tilts 6 degrees, and Master sits at y -0.45 with x following -0.02 sin πt. The
		// upper jaw opens to between 0.5 and 20 degrees, the lower to between 345 and 359.5 (-15
		// to -0.5).
		Assert.Equal(6f, run.Find("MasRot2").transform.localEulerAngles.z, 3);
		var master = run.Find("Master").transform.localPosition;
		Assert.Equal(-0.45f, master.y);
		Assert.True(Recent(master.x, t => Mathf.Sin(t * Mathf.PI) * -0.02f, 1e-5f));
		Assert.InRange(run.Find("Uwaago").transform.localEulerAngles.z, 0.5f, 20);
		Assert.InRange(run.Find("Sitaago").transform.localEulerAngles.z, 345, 359.5f);
	}

	[Fact]
	public void ZunuWindsUpSpinsRoundAndComesBack()
	{
		// After 360 frames (6 s) _FRotate is wound back to between -20 and -10 and _Faced is near
		// 1. After 175 more frames it is past 250, and 25 frames later it is within 3 of 0.
		var run = new HostRun("Zunu").Step(360);
		var face = run.Find<ZunuAnime>().gameObject;
		Assert.InRange(Mat(face).GetFloat("_FRotate"), -20f, -10f);
		Assert.InRange(Mat(face).GetFloat("_Faced"), 0.7f, 1.3f);
		run.Step(175);
		Assert.True(Mat(face).GetFloat("_FRotate") > 250);
		run.Step(25);
		Assert.InRange(Mat(face).GetFloat("_FRotate"), -3f, 3f);
	}

	[Fact]
	public void TalkusSpellsSpinOutOfTheirMotherAndGoAfterTwoSeconds()
	{
		var run = new HostRun("TopMenu");
		var letter = Build.Text("Spell");
		Build.Add<TalkusSpell>(letter.gameObject, "myText", letter);
		letter.gameObject.SetActive(false);
		var mother = Build.Obj("Mother").transform;
		var rend = Build.Quad("Talkus").GetComponent<MeshRenderer>();
		Build.Add<TalkusMethod>(rend.gameObject, "talkusSpell", letter.gameObject, "spMother", mother, "myRenderer", rend);
		run.Step(2);
		// Nine letters exist two frames in, each one lowercase letter; 30 frames later there are
		// 63.
		Assert.Equal(9, mother.childCount);
		var first = mother.GetChild(0);
		Assert.Matches("^[a-z]$", first.GetComponent<TextMesh>().text);
		run.Step(30);
		Assert.Equal(7 * 9, mother.childCount);
		Assert.InRange(first.localPosition.magnitude, 0.05f, 1f);
		// _Clock runs at three times the game time and may lag by up to 0.45, that is 0.15 s.
		Assert.InRange(Mat(rend.gameObject).GetFloat("_Clock"), Time.time * 3 - 0.45f, Time.time * 3);
		run.Step(100);
		// The first letter is gone after 132 frames, while the count stays between 200 and 260.
		Assert.True(first == null);
		Assert.InRange(mother.childCount, 200, 260);
	}

	// ---- effects

	[Fact]
	public void ADamageNumberPopsHoldsAndFadesAway()
	{
		var run = Battle("Stigma");
		Tz3MainSystem.DemandDamage(123, 40);
		run.Step();
		var num = run.Find("Damage(Clone)").GetComponent<TextMesh>();
		// The number starts at scale 0.4 and fully transparent. Ten frames later it is at scale
		// 0.1 and opaque, at y 0.25-10/120 ≈ 0.167.
		Assert.Equal(("123", 0.4f, 0f), (num.text, num.transform.localScale.x, num.color.a));
		run.Step(9);
		Assert.Equal((0.1f, 1f), (num.transform.localScale.x, num.color.a));
		Assert.Equal(0.25f - 10 / 120f, num.transform.localPosition.y, 3);
		run.Step(20);
		// Partly faded after 30 frames and destroyed after 40.
		Assert.InRange(num.color.a, 0.01f, 0.99f);
		run.Step(10);
		Assert.True(num == null);
	}

	[Fact]
	public void ALifeBarShowsTheLossOfABurstUntilItsWindowCloses()
	{
		Battle("Stigma");
		var hero = Tz3PlayerManager.Forward;
		var bar = hero.GetComponentInChildren<Tz3EnemyLifebar>().gameObject;
		hero.Damage(210);
		EngineHost.Step(30);
		// After 30 frames, _Ratio1 is 0.5 + 0.5 × (1-5/60)^30: the shown loss shrinks by 5/60 of
		// itself each frame toward 0.5.
		Assert.Equal(0.5f + 0.5f * Mathf.Pow(1 - 5 / 60f, 30), Mat(bar).GetFloat("_Ratio1"), 3);
		hero.Damage(42);
		EngineHost.Step(60);
		// 60 frames after the second hit the bar still renders with _Ratio2 at 1; 30 frames later
		// the renderer is off.
		Assert.Equal((1f, true), (Mat(bar).GetFloat("_Ratio2"), bar.GetComponent<Renderer>().enabled));
		EngineHost.Step(30);
		Assert.False(bar.GetComponent<Renderer>().enabled);
		hero.Damage(42);
		EngineHost.Step();
		// A hit after the window has closed starts afresh, with _Ratio2 near 0.4 on the next
		// frame.
		Assert.Equal(0.4f, Mat(bar).GetFloat("_Ratio2"), 2);
	}

	[Fact]
	public void AnAttackEffectFadesItsPhaseInAThirdOfASecond()
	{
		var run = Battle("Stigma");
		// A clone of the inactive AttackEffect template, activated by hand.
		var fx = UnityEngine.Object.Instantiate(EngineHost.Objects.First(g => g.name == "AttackEffect"));
		fx.SetActive(true);
		run.Step();
		Assert.Equal(1f, Mat(fx).GetFloat("_Phase"));
		run.Step(9);
		// _Phase is 1 on the first frame and 0.5 after ten; the object is destroyed by frame 20, a
		// third of a second.
		Assert.Equal(0.5f, Mat(fx).GetFloat("_Phase"), 3);
		run.Step(10);
		Assert.True(fx == null);
	}

	[Fact]
	public void TheMonitorClearsItsNoiseInHalfASecond()
	{
		var run = new HostRun("Theater1").Step();
		var tex = new Texture2D(4, 4);
		run.Find<Monitor>().ChangeTex(tex);
		var screen = Mat(run.Find("Monitor"));
		// ChangeTex sets the texture and a _Noising of 1 at once. About 0.75 remains after 15
		// frames, and it rests at 0.05 after 31.
		Assert.Equal((tex, 1f), ((Texture2D)screen.GetTexture("_MainTex"), screen.GetFloat("_Noising")));
		run.Step(15);
		Assert.InRange(screen.GetFloat("_Noising"), 0.74f, 0.77f);
		run.Step(16);
		Assert.Equal(0.05f, screen.GetFloat("_Noising"));
	}

	[Fact]
	public void TheSkinSpeedsUpShakesAndTurnsWithTheComboAndSettlesAfter()
	{
		var run = Battle("Stigma").Step();
		var bw = run.Find<BackWalker>();
		var air = bw.GetComponent<AudioSource>();
		var tube = bw.GetComponentInChildren<MeshRenderer>();
		// After 41 combo updates at 40 and 120 frames, the pitch lies between 15/75 and 21/75, and
		// the volume is twice the pitch.
		for (int i = 0; i < 41; i++) bw.Combo = 40;
		run.Step(120);
		Assert.InRange(air.pitch, 15 / 75f, 21 / 75f);
		Assert.Equal(air.pitch * 2, air.volume, 4);
		Assert.InRange(tube.transform.localPosition.magnitude, 1e-4f, 0.125f);
		Assert.NotEqual(Quaternion.identity, bw.transform.GetChild(0).localRotation);
		var phase = tube.material.GetFloat("_Phase");
		// _Phase moves in steps of 0.05.
		Assert.Equal(Mathf.Round(phase / 0.05f) * 0.05f, phase, 3);
		bw.ComboEnd();
		run.Step(900);
		// 900 frames after ComboEnd the pitch is back at 1/75 and the tube is at its origin.
		Assert.Equal(1 / 75f, air.pitch, 3);
		Assert.Equal(Vector3.zero, tube.transform.localPosition);
	}

	[Fact]
	public void AShadowLiesFlatUnderItsOwner()
	{
		var run = new HostRun("Main").Step();
		var methia = run.Find<Methia>().transform;
		methia.position = new Vector3(2, 3, 0);
		run.Step();
		var shadow = run.Find<ShadowMaker>();
		// The shadow takes its owner's x and z with y 0, so Methia at (2, 3, 0) gives (2, 0, 0).
		Assert.Equal(new Vector3(methia.position.x, 0, methia.position.z), shadow.transform.position);
		Assert.Equal(1f, Mat(shadow.gameObject).GetFloat("_Depth"));
	}

	// ---- cameras

	[Fact]
	public void TheBattleCameraShakesByTheStrongerQuakeLessOneASecondAndFades()
	{
		var run = Battle("Stigma");
		var cam = Camera.main.transform;
		Tz3CameraWork.Quake(1f);
		for (int n = 1; n <= 60; n++)
		{
			// The weaker quake half-way does not raise the shake. On frame n the offset stays
			// within 1-n/60: the stronger quake less one unit a second.
			if (n == 30) Tz3CameraWork.Quake(0.2f);
			run.Step();
			Assert.InRange(((Vector2)cam.position).magnitude, 0, 1 - n / 60f + 1e-4f);
			// Only x and y shake; z stays at -7.8.
			Assert.Equal(-7.8f, cam.position.z);
		}
		Assert.Equal(new Vector3(0, 0, -7.8f), cam.position);
		Tz3CameraWork.Fader(Color.red, 0.3f);
		run.Step(10);
		// Faded to red over 0.3 s: alpha 0.5 after 10 frames and 0 after 20.
		Assert.Equal(new Color(1, 0, 0, 0.5f), Mat(run.Find("Curtain")).color);
		run.Step(10);
		Assert.Equal(new Color(1, 0, 0, 0), Mat(run.Find("Curtain")).color);
	}

	[Fact]
	public void TheTheaterCameraEasesToItsSpotAndShakesLessOneASecond()
	{
		var run = new HostRun("Theater0").Step(600);
		var cam = Camera.main.transform;
		var spot = new Vector3(0, 1.25f, -2.75f);
		Assert.True((cam.position - spot).magnitude < 1e-3f);
		TheaterCameraWork.self.Quake(0.5f);
		// The stronger quake of 0.5 governs; the bound falls by 1/60 a frame and reaches zero at
		// frame 30.
		TheaterCameraWork.self.Quake(0.1f);
		for (int n = 1; n <= 30; n++) { run.Step(); Assert.InRange((cam.position - spot).magnitude, 0, 0.5f - n / 60f + 2e-3f); }
		Assert.True((cam.position - spot).magnitude < 1e-3f);
	}

	[Fact]
	public void TheFieldCameraFollowsItsTargetsXAtItsOwnHeight()
	{
		var run = new HostRun("Stigma");
		run.Find<Stigma>().transform.position = new Vector3(6, 0, 0);
		run.Step(60);
		// Each frame closes 1/60 of the gap. After 60 frames from the origin the camera has
		// covered k = 1-(59/60)^60 ≈ 0.635 of the way to (6, 1.33, -3.5).
		var k = 1 - Mathf.Pow(59 / 60f, 60);
		Assert.Equal(new Vector3(6 * k, 1.33f * k, -3.5f * k), Camera.main.transform.position);
	}
}
