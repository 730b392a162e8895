using UnityEngine;

// The action prototype's rooms: Methia's "Main" (MainSystem, MGUI, ground, camera, a Norterm of the other side to hit;
// SuzuranBeta held inactive as MainSystem's spare, started only by its Run), the empty "TopMenu", and a plain field
// each for Chimera, Zunu, Stigma.
public static class ActionScenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("Main", MainRoom);
		EngineHost.RegisterScene("TopMenu", () => { });
		EngineHost.RegisterScene("Chimera", () => Field<Chimera>(c => Build.Set(c, "eee", Build.Obj("eee", c.transform).transform)));
		EngineHost.RegisterScene("Zunu", () => Field<Zunu>(z =>
		{
			var face = Build.Quad("Face", z.transform, 0, 0.75f);
			Build.Add<ZunuAnime>(face, "myRenderer", face.GetComponent<MeshRenderer>());
		}));
		EngineHost.RegisterScene("Stigma", () => Field<Stigma>(s => Build.Quad("Body", s.transform, 0, 0.75f)));
	}

	static void MainRoom()
	{
		Ground();
		var methia = Body<Methia>("Methia");
		var t = methia.transform;
		Build.Set(methia, "shadow", Shadow(t), "eee", Build.Obj("eee", t).transform,
			"bulletPrefabs", new[] { Shot<OzoSphere>("OzoSphere", 2f, false, false) });
		var sys = Build.Obj("MainSystem");
		var main = Build.Add<MainSystem>(sys, "methia", methia, "machine", sys.AddComponent<SimpleCapture>(), "suzuran", Suzuran());
		Build.Add<MGUI>(Build.Obj("MGUI"), "mainSystem", main);
		var norterm = Body<Norterm>("Norterm", "Enemy");
		norterm.transform.position = new Vector3(2.5f, 0, 0);
		Build.Quad("Body", norterm.transform);
		Follow(t);
		var back = Build.Obj("BackWalker", null, 0, 2, 6);
		var center = Build.Obj("Center", back.transform);
		Build.Add<BackWalker>(back, "air", back.AddComponent<AudioSource>(), "center", center.transform,
			"renderer", Build.Quad("Skin", center.transform).GetComponent<MeshRenderer>());
		var tube = center.GetComponentInChildren<MeshFilter>();
		Build.Add<MakeBB>(tube.gameObject, "ko", tube);
	}

	// the older character: fire shots and a plain bullet, a burning rush hit box and four flame quads
	static SuzuranBeta Suzuran()
	{
		var s = Body<SuzuranBeta>("SuzuranBeta");
		var t = s.transform;
		var burn = Build.Obj("Burning", t, 0, 0.75f);
		burn.tag = "Player";
		burn.AddComponent<BoxCollider>().isTrigger = true;
		var atk = Build.Add<Attacker>(burn, "myLive", s, "atk", 2, "blow", new Vector2(4, 2), "interval", 0.5f);
		burn.SetActive(false);
		Build.Set(s, "burning", atk, "shadow", Shadow(t), "eee", Build.Obj("eee", t).transform,
			"bulletPrefabs", new[] { Shot<Fire1>("Fire1", 0.5f, true, true), Shot<Bullet>("Bullet", 1f, true, true) });
		for (int i = 1; i <= 4; i++) Build.Set(s, "myFireR" + i, Build.Quad("FireR" + i, t).GetComponent<MeshRenderer>());
		s.gameObject.SetActive(false);
		return s;
	}

	static void Field<T>(System.Action<T> dress) where T : Lives
	{
		Ground();
		var l = Body<T>(typeof(T).Name);
		dress(l);
		Follow(l.transform);
	}

	// a wide box whose top is y 0
	static void Ground()
	{
		var g = Build.Quad("Ground", null, 0, -0.5f);
		g.transform.localScale = new Vector3(80, 1, 4);
		g.AddComponent<BoxCollider>();
		g.AddComponent<EarthWork>();
	}

	// a playable character, of the player's side unless tagged otherwise: capsule, rigidbody, and a Battler so hits can find it
	static T Body<T>(string name, string tag = "Player") where T : Lives
	{
		var g = Build.Obj(name);
		g.tag = tag;
		var c = g.AddComponent<CapsuleCollider>();
		c.center = new Vector3(0, 0.75f, 0); c.radius = 0.25f; c.height = 1.5f;
		g.AddComponent<Rigidbody>();
		var l = Build.Add<T>(g, "playable", true);
		Build.Add<Battler>(g, "myLive", l);
		return l;
	}

	// an inactive bullet to clone: a trigger hit box with its Attacker, and a body that lands on the ground if it has one
	static GameObject Shot<T>(string name, float life, bool once, bool body) where T : Bullet
	{
		var g = Build.Quad(name);
		g.tag = "Player";
		g.SetActive(false);
		var box = g.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.enabled = body;
		if (body) { var c = g.AddComponent<CapsuleCollider>(); c.radius = 0.1f; c.height = 0.2f; }
		g.AddComponent<Rigidbody>();
		Build.Add<T>(g, "playable", true, "lifeLimit", life, "once", once);
		Build.Add<Attacker>(g, "atk", 1, "blow", new Vector2(2, 1));
		return g;
	}

	static ShadowMaker Shadow(Transform t) { return Build.Quad("Shadow", t).AddComponent<ShadowMaker>(); }

	static void Follow(Transform t) { Build.Add<CameraWorker>(Build.MainCamera().gameObject, "target", t); }
}
