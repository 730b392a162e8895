/*
 * Checks the MGB character rig in the SuzuranTest and EditorRoom scenes and in directly built
 * MGBClothMethod objects. Rig tests first wait for loading through Loaded. They then set
 * MGBOperator.Motion or Dir, step frames, and read bone angles, the operator's Rot and Offset, and
 * mesh vertices. The width-map test constructs cloths with no scene.
 */
using System.Linq;
using MGB;
using MGBInterface;
using UnityEngine;
using Xunit;

// The MGB rig: SuzuranTest and EditorRoom load their characters, a motion reaches the bones, and the rules under it.
public class MgbTests
{
	// SuzuranTest loads suzuranV2, then its three motion sets; the operator is lifted once all are in
	static MGBOperator Loaded(out HostRun run)
	{
		run = new HostRun("SuzuranTest").Step(60);
		var op = run.Find<MGBOperator>();
		Assert.Equal(0.6f, op.transform.localPosition.y, 3);
		return op;
	}

	/// <summary>
	/// The vertex array is cloned, so later frames can be compared with this snapshot.
	/// </summary>
	static Vector3[] Verts(HostRun run, string name) { return (Vector3[])run.Find(name).GetComponent<MeshFilter>().mesh.vertices.Clone(); }

	[Fact]
	public void SuzuranTestPlaysAMotionThroughTheRig()
	{
		HostRun run;
		var op = Loaded(out run);
		Assert.NotNull(run.Find("Body(Clone)"));
		Assert.False(run.Find("FrontHair(Clone)").activeSelf);
		var body = Verts(run, "Body");
		op.Motion = "walk";
		run.Step(9);
		// Nine frames into the walk the left leg is at 25 degrees and the right at 335, which is
		// -25 read back as an Euler angle.
		Assert.Equal(25f, run.Find("LeftLeg1").transform.localEulerAngles.z, 2);
		Assert.Equal(335f, run.Find("RightLeg1").transform.localEulerAngles.z, 2);
		Assert.Equal(-5f, op.Rot);
		Assert.Equal(0.02f, op.Offset.x, 4);
		Assert.Equal(-0.01f, op.Offset.y, 4);
		// The Master bone's local position follows the operator's Offset.
		Assert.Equal(op.Offset, run.Find("Master").transform.localPosition);
		Assert.NotEqual(body, Verts(run, "Body"));
		var hair = Verts(run, "FrontHair");
		var sleeve = Verts(run, "LeftSleeve");
		// One frame later the hair and sleeve vertices are still changing, after the body already
		// has.
		run.Step(1);
		Assert.NotEqual(hair, Verts(run, "FrontHair"));
		Assert.NotEqual(sleeve, Verts(run, "LeftSleeve"));
		// After 12 more frames, 22 in all, the left leg has swung to 335 degrees, the mirror of
		// its earlier pose.
		run.Step(12);
		Assert.Equal(335f, run.Find("LeftLeg1").transform.localEulerAngles.z, 2);
		Assert.Empty(run.Errors);
		Assert.False(run.Has("warning"));
	}

	[Fact]
	public void EditorRoomLoadsTheCharacterAndEscapeLeaves()
	{
		var run = new HostRun("EditorRoom").Step(40);
		Assert.NotNull(run.Find("Body(Clone)"));
		Assert.Empty(run.Errors);
		EngineHost.PressKey(KeyCode.Escape);
		run.Step(1);
		Assert.True(run.Has("scene TopMenu"));
	}

	[Fact]
	public void AMissingMotionIsToldOnceAndTheMotionGoesOn()
	{
		HostRun run;
		var op = Loaded(out run);
		op.Motion = "walk";
		run.Step(9);
		// The unknown motion is set twice, yet a single warning is expected. The walk keeps going
		// to the same 335-degree pose as in the plain walk.
		op.Motion = "moonwalk";
		run.Step(1);
		op.Motion = "moonwalk";
		run.Step(12);
		Assert.Single(run.Lines, l => l.EndsWith("warning MGB: no motion moonwalk"));
		Assert.Equal(335f, run.Find("LeftLeg1").transform.localEulerAngles.z, 2);
	}

	[Fact]
	public void DirMirrorsTheRigAndFlagsOneReset()
	{
		HostRun run;
		var op = Loaded(out run);
		op.Motion = "walk";
		// Dir mirrors the rig: the Rig's x scale and FaceSystem's ihk become -1, and one morph
		// reset is flagged with the vector right.
		op.Dir = true;
		run.Step(1);
		Assert.Equal(-1f, run.Find("Rig").transform.localScale.x);
		Assert.Equal(-1f, run.Find<FaceSystem>().ihk);
		Assert.True(MGBStatics.morphReset);
		Assert.Equal(Vector3.right, MGBStatics.morphResetVec);
		// the head's lagging point stays where the reset put it, beside the head, with no throw
		var head = run.Find("Head").GetComponent<Morpher>();
		var kept = head.Rel(0);
		run.Step(1);
		Assert.True((head.Rel(0) - kept).magnitude < 0.005f);
		run.Step(7);
		Assert.False(MGBStatics.morphReset);
		// Mirrored, Rot and Offset.x come out as the negatives of the plain walk's -5 and 0.02 at
		// the same frame.
		Assert.Equal(5f, op.Rot);
		Assert.Equal(-0.02f, op.Offset.x, 4);
		// Setting Dir to true again while it is already true raises no new reset.
		op.Dir = true;
		run.Step(1);
		Assert.False(MGBStatics.morphReset);
	}

	[Fact]
	public void TheRigTakesAFullWidthClothAClothWithNoFrontAlphaAndAOneRegionHairMorph()
	{
		HostRun run;
		Loaded(out run);
		var full = new Texture2D(8, 8);
		full.SetPixels(Enumerable.Repeat(Color.white, 64).ToArray());
		var body = run.Find<BodyBoner>();
		// Every texture is opaque white, so the cloth spans the full width of each row.
		body.SetCloth(new MGBClothMethod(new MGBClothes(), full, full, full, full, full, null, new Material((Shader)null)));
		run.Step(1);
		var bare = new MGBClothMethod(new MGBClothes(), full, full, full, full, full, null, new Material((Shader)null));
		// pxlFront is cleared after construction to give a cloth with no front alpha.
		bare.pxlFront = null;
		body.SetCloth(bare);
		run.Step(1);
		// a morph whose every pixel is one bright green region: one fulcrum, filled without deep recursion
		var morph = new Texture2D(512, 512);
		morph.SetPixels(Enumerable.Repeat(new Color(0, 1, 0), 512 * 512).ToArray());
		run.Find<CalcHair>().SetData(new MGBFmtManager.FaceSetTex { frontHairTex = full, frontHairMorphTex = morph }, false);
		run.Step(1);
		Assert.Empty(run.Errors);
	}

	[Fact]
	public void TheWidthMapComesFromEachRowsOpaqueSpan()
	{
		var map = new Texture2D(10, 2);
		var px = new Color[20];
		// Row 0 is opaque from x 2 to 7 out of 10; row 1 stays fully clear.
		for (int x = 2; x <= 7; x++) px[x] = Color.white;
		map.SetPixels(px);
		var blank = new Texture2D(4, 4);
		var mat = new Material((Shader)null);
		var body = new MGBClothMethod(new MGBClothes(), blank, blank, blank, blank, map, null, mat);
		// r is the span's end minus its start over the width, less 0.01: (7-2)/10-0.01 = 0.49. b
		// is the span's middle, (2+7)/2/10 = 0.45. The empty row gives r of -0.01 and b of 0.5.
		Assert.Equal(0.49f, body.wcs[0].r, 4);
		Assert.Equal(0.45f, body.wcs[0].b, 4);
		Assert.Equal(0.49f * 0.75f, body.wcs[0].g, 4);
		Assert.Equal(-0.01f, body.wcs[1].r, 4);
		Assert.Equal(0.5f, body.wcs[1].b, 4);
		// The same colours are written to the material's _WidthMap texture.
		Assert.Equal(body.wcs, ((Texture2D)mat.GetTexture("_WidthMap")).GetPixels());
		Assert.Equal(0.5f, mat.GetFloat("_Center"));
		// a right leg looks for its left edge from the middle, and uses its full span as depth
		var leg = new MGBClothMethod(new MGBClothes { pattern = (int)CylPattern.RightLeg }, blank, blank, blank, blank, map, null, mat);
		// 0.19 matches a span from the middle, x 5, to the edge at 7: (7-5)/10-0.01.
		Assert.Equal(0.19f, leg.wcs[0].r, 4);
		Assert.Equal(0.19f, leg.wcs[0].g, 4);
		// The material is shared, so each construction overwrites _Center: 0.5 after the body,
		// 0.55 after the leg.
		Assert.Equal(0.55f, mat.GetFloat("_Center"));
		// arms keep every row at zero
		var arm = new MGBClothMethod(new MGBClothes { pattern = (int)CylPattern.LeftArm }, blank, blank, blank, blank, map, null, mat);
		Assert.All(arm.wcs, c => Assert.Equal(new Color(), c));
	}
}
