/*
 * Registers the "MGBMaster" rig prefab and two scenes. Master builds a bone tree of Morpher points
 * under Rig, attaches BodyBoner, FaceSystem, two CalcHair, two Sleeve and the leg and hand
 * pictures to those points, and hands them all to MGBOperator. EditorRoom instantiates that prefab
 * and gives its operator to an EditorRoom component, and SuzuranTest sets up a camera, a ground
 * and a SuzuranTest component.
 */
using MGB;
using MGBInterface;
using UnityEngine;

// The MGB rig "MGBMaster" (operator, bones with their Morphers, cloth, face and hair, sleeves) and the two rooms
// that show it: "EditorRoom" (EditorRoom with an operator in the scene) and "SuzuranTest".
public static class MgbPrefab
{
	public static void Register()
	{
		EngineHost.RegisterPrefab("MGBMaster", Master);
		EngineHost.RegisterScene("EditorRoom", () =>
		{
			// the camera's image effect, and a second camera that renders the "Changer" shaders into its texture
			var cam = Build.MainCamera();
			// The RKR image effect uses the "MGB/RKR" material, and the sub camera gets both this
			// RKR and the AdderV shader.
			var rkr = Build.Add<RKR>(cam.gameObject, "effectMat", Build.Mat("MGB/RKR"));
			Build.Add<OtherCameraWork>(Build.Obj("SubCamera", cam.transform).AddComponent<Camera>().gameObject, "targetIE", rkr, "adderV", Shader.Find("MGB/AdderV"));
			// The rig prefab registered above is cloned here, and its name is reset because
			// Unity's Instantiate adds "(Clone)".
			var op = (GameObject)Object.Instantiate(Resources.Load("MGBMaster"));
			op.name = "MGBMaster";
			Build.Add<EditorRoom>(Build.Obj("EditorRoom"), "mOperator", op.GetComponent<MGBOperator>());
		});
		EngineHost.RegisterScene("SuzuranTest", () =>
		{
			Build.MainCamera();
			// With its centre at y -0.05 and a height scale of 0.1, the ground reaches up to y 0.
			var ground = Build.Quad("Ground", null, 0, -0.05f);
			ground.transform.localScale = new Vector3(20, 0.1f, 1);
			ground.AddComponent<BoxCollider>();
			Build.Obj("SuzuranTest").AddComponent<SuzuranTest>();
		});
	}

	// a bone point with its lagging Morpher
	static Transform Bone(string name, Transform parent, float x, float y, float limit = 0.15f, Transform see = null)
	{
		var g = Build.Obj(name, parent, x, y);
		Build.Add<Morpher>(g, "limit", limit, "seeLimitter", see);
		return g.transform;
	}

	static GameObject Master()
	{
		var root = Build.Obj("MGBMaster");
		var op = root.AddComponent<MGBOperator>();
		var rig = Build.Obj("Rig", root.transform).transform;
		var master = Build.Obj("Master", rig).transform;
		// heights along the cloth follow BodyBoner's vdata: feet centre, knees centre, hip, centre, spine, neck, head top
		var hip = Bone("Hip", master, 0, 0);
		var center = Bone("Center", hip, 0, 0.105f);
		var spine = Bone("Spine", center, 0, 0.135f);
		var neck = Bone("Neck", spine, 0, 0.03f);
		var head = Bone("Head", neck, 0, 0.365f);
		Transform[] arm = new Transform[6];
		// Pass 0 builds the left arm on the +x side into arm[0..2], and pass 1 builds the right
		// arm on the -x side into arm[3..5]. Each arm is Hand1, Hand2 and HandTip with limit 0.02.
		for (int s = 0; s < 2; s++)
		{
			float side = s == 0 ? 1 : -1;
			string n = s == 0 ? "Left" : "Right";
			arm[s * 3] = Bone(n + "Hand1", spine, 0.15f * side, 0.02f, 0.02f);
			arm[s * 3 + 1] = Bone(n + "Hand2", arm[s * 3], 0.05f * side, -0.2f, 0.02f);
			arm[s * 3 + 2] = Bone(n + "HandTip", arm[s * 3 + 1], 0.03f * side, -0.2f, 0.02f);
		}
		// The leg joints are plain objects without a Morpher.
		var leftLeg1 = Build.Obj("LeftLeg1", hip, 0.1f, -0.05f).transform;
		var leftLeg2 = Build.Obj("LeftLeg2", leftLeg1, 0.025f, -0.25f).transform;
		var leftFoot = Build.Obj("LeftFoot", leftLeg2, 0, -0.3f).transform;
		var rightLeg1 = Build.Obj("RightLeg1", hip, -0.1f, -0.05f).transform;
		var rightLeg2 = Build.Obj("RightLeg2", rightLeg1, -0.025f, -0.25f).transform;
		var rightFoot = Build.Obj("RightFoot", rightLeg2, 0, -0.3f).transform;
		// C1 and C2 hang 0.255 and 0.565 below Hip. The GetCent on C1 gets the knees and the one
		// on C2 gets the feet.
		var c1 = Bone("C1", hip, 0, -0.255f);
		var c2 = Bone("C2", hip, 0, -0.565f);
		var cent1 = Build.Add<GetCent>(c1.gameObject, "left", leftLeg2, "right", rightLeg2);
		var cent2 = Build.Add<GetCent>(c2.gameObject, "left", leftFoot, "right", rightFoot);

		// BodyBoner sits on a Body quad under Rig and gets every trunk point, with the Spine
		// Morpher as testPoint.
		var body = Build.Add<BodyBoner>(Build.Quad("Body", rig), "c1", cent1, "c2", cent2, "kneeLPoint", leftLeg2, "kneeRPoint", rightLeg2,
			"hipPoint", hip, "centerPoint", center, "spinePoint", spine, "neckPoint", neck, "headPoint", head,
			"testPoint", spine.GetComponent<Morpher>());
		var facePic = Build.Quad("Face", head, 0, -0.15f);
		facePic.transform.localScale = Vector3.one * 0.3f;
		// FaceSystem goes on the head object itself and draws through the Face child's renderer.
		var face = Build.Add<FaceSystem>(head.gameObject, "faceRenderer", facePic.GetComponent<MeshRenderer>());
		var hair = new CalcHair[2];
		// Pass 0 makes FrontHair with order 1 and pass 1 makes BackHair with order 0. Each hair's
		// Morpher has limit 0.4 and sees the head.
		for (int i = 0; i < 2; i++)
		{
			var g = Build.Quad(i == 0 ? "FrontHair" : "BackHair", head, 0, -0.15f);
			g.transform.localScale = Vector3.one * 0.45f;
			var m = Build.Add<Morpher>(g, "limit", 0.4f, "seeLimitter", head);
			hair[i] = Build.Add<CalcHair>(g, "masterFace", face, "order", 1 - i, "morpher", m);
		}
		var sleeves = new Sleeve[2];
		// The sleeves sit under the root, not under Rig. Each one takes the three arm Morphers of
		// its own side.
		for (int s = 0; s < 2; s++)
			sleeves[s] = Build.Add<Sleeve>(Build.Quad(s == 0 ? "LeftSleeve" : "RightSleeve", root.transform), "isLeft", s == 0, "seeBone", body,
				"point1", arm[s * 3].GetComponent<Morpher>(), "point2", arm[s * 3 + 1].GetComponent<Morpher>(), "point3", arm[s * 3 + 2].GetComponent<Morpher>());
		// The leg pictures hang from the knees and the hand pictures from the two tips, arm[2] and
		// arm[5].
		var legs = new Renderer[] { Build.Quad("LeftLegPic", leftLeg2).GetComponent<MeshRenderer>(), Build.Quad("RightLegPic", rightLeg2).GetComponent<MeshRenderer>() };
		var hands = new Renderer[] { Build.Quad("LeftHandPic", arm[2]).GetComponent<MeshRenderer>(), Build.Quad("RightHandPic", arm[5]).GetComponent<MeshRenderer>() };
		// The operator receives Rig as "mirror".
		Build.Set(op, "mirror", rig, "master", master, "hip", hip, "neck", neck,
			"leftHand1", arm[0], "leftHand2", arm[1], "rightHand1", arm[3], "rightHand2", arm[4],
			"leftLeg1", leftLeg1, "leftLeg2", leftLeg2, "rightLeg1", rightLeg1, "rightLeg2", rightLeg2,
			"body", body, "face", face, "frontHair", hair[0], "backHair", hair[1], "sleeves", sleeves, "legs", legs, "hands", hands);
		return root;
	}
}
