/*
 * Registers the theater scenes and the two actor prefabs. Stage builds the common set of camera
 * work, talk manager and Sound2, with an opening curtain where asked, and each scene puts its play
 * component on the object Stage returns. AddTalkManager is also used by the battle scene.
 */
using UnityEngine;
using Theater;
using static Build;

// The theater: TheaterSelect, NewTheaterSystem's scene, Theater0, Theater1, and the script's actors.
public static class TheaterScenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("TheaterSelect", TheaterSelectScene);
		// NewTheaterSystem and Theater1 get a curtain that fades in, while Theater0 gets none.
		EngineHost.RegisterScene("NewTheaterSystem", () => Add<NewTheaterSystem>(Stage(true)));
		EngineHost.RegisterScene("Theater0", () => Stage(false).AddComponent<Theater0>());
		EngineHost.RegisterScene("Theater1", Theater1Scene);
		EngineHost.RegisterPrefab("Actors/Zunu", ZunuActor);
		EngineHost.RegisterPrefab("Actors/TRE", TREActor);
	}

	// the talk manager with its bubble template (an inactive child it clones for each speaker)
	public static TalkManager AddTalkManager(Transform parent)
	{
		var g = Obj("TalkManager", parent);
		var f = Obj("Fukidasi", g.transform);
		var bubble = Quad("Bubble", f.transform);
		// The three text lines sit under TextMaster at (0.65, 0.7) and are scaled down by a factor
		// of ten.
		var master = Obj("TextMaster", f.transform, 0.65f, 0.7f);
		master.transform.localScale = Vector3.one * 0.1f;
		var lines = new TextMesh[3];
		for (int i = 0; i < 3; i++) lines[i] = Text("Line" + (i + 1), master.transform);
		var fkp = Add<Fukidasi>(f, "textMaster", master.transform, "myMesh", bubble.GetComponent<MeshFilter>(),
			"textMeshes", lines, "myRenderer", bubble.GetComponent<MeshRenderer>());
		// The bubble is deactivated only after Fukidasi has been filled, so it stays as the
		// template.
		f.SetActive(false);
		return Add<TalkManager>(g, "fkp", fkp);
	}

	static void TheaterSelectScene()
	{
		MainCamera();
		var menu = Obj("TheaterSelect");
		// The button's label is the script name, and it sends "Play" to the menu object.
		var play = Add<Tz3Button>(Text("Play", null, "theater_intro", 0, 1).gameObject, "target", menu, "message", "Play");
		Add<TheaterSelect>(menu, "holder", Add<MenuHolder>(menu, "items", new[] { play.gameObject }),
			"script", Resources.Load<TextAsset>("theater_intro"));
		// The select scene's curtain has no FadeInner, only a FadeOuter.
		Curtain(false);
	}

	// camera work, talk manager, Sound2 and, where the play fades, a closed curtain; returns the play's object
	static GameObject Stage(bool fades)
	{
		MainCamera().gameObject.AddComponent<TheaterCameraWork>();
		AddTalkManager(null);
		Obj("Sound2").AddComponent<Sound2>();
		if (fades) Curtain(true);
		return Obj("Theater");
	}

	static void Curtain(bool opens)
	{
		// The curtain at (0, 1.25, -2) starts hidden. FadeInner is added only when the curtain
		// should open the play.
		var c = Quad("Curtain", null, 0, 1.25f, -2);
		c.GetComponent<MeshRenderer>().enabled = false;
		if (opens) c.AddComponent<FadeInner>();
		c.AddComponent<FadeOuter>();
	}

	static void Theater1Scene()
	{
		var g = Stage(true);
		var screen = Quad("Monitor", null, 0, 1.5f, 1);
		// actorList takes the Actor components of the two prefabs registered in Register.
		Add<Theater1>(g, "monitor", Add<Monitor>(screen, "myRenderer", screen.GetComponent<MeshRenderer>()),
			"actorList", new[] { Resources.Load<Actor>("Actors/Zunu"), Resources.Load<Actor>("Actors/TRE") });
	}

	static GameObject ZunuActor()
	{
		var g = Obj("Zunu");
		Add<Actor>(g, "talkOffset", new Vector3(0.2f, 0.8f, 0), "sideTalkOffset", new Vector3(0.4f, 0.5f, 0));
		var body = Quad("Body", g.transform, 0, 0.4f);
		Add<ZunuAnime>(body, "myRenderer", body.GetComponent<MeshRenderer>());
		return g;
	}

	// TRE's head: a tilting master holding the jaws
	static GameObject TREActor()
	{
		var g = Obj("TRE");
		// Master hangs 0.45 below the root. Head, the upper jaw at 1.05 and the lower jaw at 0.75
		// all sit under MasRot2, so they turn together.
		var master = Obj("Master", g.transform, 0, -0.45f);
		var rot2 = Obj("MasRot2", master.transform);
		var head = Quad("Head", rot2.transform, 0, 0.9f);
		Add<TRE>(g, "talkOffset", new Vector3(0.2f, 0.9f, 0), "sideTalkOffset", new Vector3(0.4f, 0.5f, 0),
			"myRenderer", head.GetComponent<MeshRenderer>(), "masterRot", master.transform, "masRot2", rot2.transform,
			"uwaago", UnitPrefabs.Jaw(Quad("Uwaago", rot2.transform, 0, 1.05f), false), "sitaago", UnitPrefabs.Jaw(Quad("Sitaago", rot2.transform, 0, 0.75f), true));
		return g;
	}
}
