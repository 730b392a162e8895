/*
 * Registers a "Player/" prefab for each row of the unit table, plus the battle skin "BackWalker".
 * Unit adds the row's class and fills its fields by name, links any board object from the
 * "Enemies/" prefabs, then adds a flowing visual, the unit's own look parts and, for four units,
 * an Actor used when talking.
 */
using System;
using UnityEngine;

// "Player/UNIT" for every board unit (the Forward.name cases of Tz3MainSystem.AttackWork, and Nechrono whose
// class exists), and the battle's skin "BackWalker" (Tz3MainMenu's skinName).
public static class UnitPrefabs
{
	// name, class, life, atk0, atk16, atk32, tumo, boost, boost text, OD, OD text, board object (Enemies/CODE)
	// nISq has no class of its own: the tutorial shows its OD hitting every enemy for 40, the code of Tz3Phoveziks.
	public static readonly object[][] Units =
	{
		new object[] { "Stigma", typeof(Tz3Stigma), 420, 24, 44, 84, new[] { 6, 4, 5, 3 }, "Bokken", "Doubles the hit.", "Stigmirror", "Returns the next blow three times over.", null },
		new object[] { "nISq", typeof(Tz3Phoveziks), 360, 20, 40, 76, new[] { 5, 3, 6, 4 }, "Object Raid", "A cross of hits around the cell.", "Eye of All", "Hits every enemy for 40.", null },
		new object[] { "Zunu", typeof(Tz3Player), 460, 22, 42, 80, new[] { 4, 6, 3, 5 }, "Zunu Wave", "A 5x5 blast around the cell.", "Zunu Spin", "A spin with no effect on the board.", null },
		new object[] { "Coco", typeof(Tz3Coco), 380, 18, 38, 72, new[] { 5, 5, 4, 6 }, "Four Rays", "Rays along the row and column.", "Cure All", "Heals three quarters, split by need.", null },
		new object[] { "Lycorita", typeof(Tz3Lycorita), 350, 20, 40, 78, new[] { 6, 3, 4, 5 }, "Slow Bloom", "Slows the hit enemy.", "Red Lily", "Plants a healing item on the board.", "ItemHeal" },
		new object[] { "Norterm", typeof(Tz3Norterm), 480, 18, 36, 70, new[] { 4, 5, 3, 6 }, "Discharge", "Drains the hit enemy's charge.", "Norterm Guard", "Heals and softens blows this phase.", null },
		new object[] { "TRE", typeof(Tz3TRE), 400, 22, 42, 82, new[] { 5, 6, 4, 3 }, "Greed", "A kill drops one more item.", "Malice", "Turns every item into a blast.", null },
		new object[] { "Mold", typeof(Tz3Mold), 390, 20, 42, 80, new[] { 3, 5, 6, 4 }, "Breaker", "Cuts armor three times as fast.", "Mold Rain", "120 hits on random cells.", null },
		new object[] { "Ancie", typeof(Tz3Ancie), 370, 20, 40, 78, new[] { 6, 5, 3, 4 }, "Drain Cross", "Diagonal hits that heal.", "Ombre", "Redraws last turn's lines.", null },
		new object[] { "Whater", typeof(Tz3Whater), 380, 20, 40, 76, new[] { 4, 3, 5, 6 }, "Soak", "Water: more damage, weaker blows.", "Flood", "More points and a longer fuse.", null },
		new object[] { "Simurgh", typeof(Tz3Simurgh), 400, 22, 44, 86, new[] { 5, 4, 6, 3 }, "Erd", "Leaves an erd on the cell.", "Limit Break", "The damage curve climbs higher.", "erd" },
		new object[] { "Ovalizer", typeof(Tz3Ovalizer), 360, 20, 40, 78, new[] { 3, 6, 4, 5 }, "Relight", "The cell lights again next turn.", "Ovalize", "Hits every enemy for 255.", null },
		new object[] { "Phoveziks", typeof(Tz3Phoveziks), 370, 22, 42, 80, new[] { 6, 4, 3, 5 }, "None", "No extra effect.", "Phovez", "Hits every enemy for 40.", null },
		new object[] { "Vase", typeof(Tz3Vase), 380, 20, 40, 78, new[] { 4, 6, 5, 3 }, "Seed", "Plants a seed in the enemy.", "Vase Burst", "Hits every enemy for 40.", null },
		new object[] { "Lene", typeof(Tz3Lene), 370, 20, 40, 78, new[] { 5, 3, 4, 6 }, "None", "No extra effect.", "Lene Burst", "Hits every enemy for 40.", null },
		new object[] { "Methia", typeof(Tz3Methia), 400, 22, 42, 80, new[] { 6, 5, 4, 3 }, "Ozo", "Leaves an ozo on the cell.", "Eternal Ozo", "Every ozo stays on the board.", "Ozo" },
		new object[] { "Nechrono", typeof(Tz3Nechrono), 380, 20, 42, 80, new[] { 4, 4, 5, 6 }, "None", "No boost of its own.", "Chrono Rain", "120 hits on random cells.", null },
	};

	/// <summary>
	/// Each row gives a path such as "Player/Stigma", making 17 unit prefabs.
	/// </summary>
	public static void Register()
	{
		foreach (var u in Units)
		{
			var data = u;
			EngineHost.RegisterPrefab("Player/" + data[0], () => Unit(data));
		}
		EngineHost.RegisterPrefab("BackWalker", Skin);
	}

	static GameObject Unit(object[] u)
	{
		var name = (string)u[0];
		var g = Build.Obj(name);
		// The class column is cast to Tz3Player, so each class listed there must derive from it.
		var p = (Tz3Player)g.AddComponent((Type)u[1]);
		Build.Set(p, "maxhp", u[2], "atk0", u[3], "atk16", u[4], "atk32", u[5], "tumo", u[6],
			"boostName", u[7], "boostDesc", u[8], "odName", u[9], "odDesc", u[10],
			"myObj", u[11] == null ? new Tz3Enemy[0] : new[] { Resources.Load<GameObject>("Enemies/" + u[11]).GetComponent<Tz3Enemy>() });
		var visual = Build.Quad("Visual", g.transform);
		// Pattern is a non-public enum nested in Tz3VisualAction, so it is parsed by name to its
		// "Flow" value.
		Build.Add<Tz3VisualAction>(visual, "order", 3, "pattern", Enum.Parse(typeof(Tz3VisualAction).GetNestedType("Pattern", System.Reflection.BindingFlags.NonPublic), "Flow"));
		if (name == "Zunu") Build.Add<ZunuAnime>(visual, "myRenderer", visual.GetComponent<MeshRenderer>());
		Look(name, visual);
		// Only these four units get an Actor child. nISq and TRE use their own subclasses, and the
		// other two use a plain Actor.
		if (name == "Stigma" || name == "nISq" || name == "Zunu" || name == "TRE")
		{
			var a = Build.Obj("Actor", g.transform);
			Actor actor;
			if (name == "nISq") actor = Build.Add<nISq>(a, "visual", visual.GetComponent<MeshRenderer>());
			else if (name == "TRE")
			{
				var master = Build.Obj("Master", a.transform);
				actor = Build.Add<TRE>(a, "myRenderer", visual.GetComponent<MeshRenderer>(), "masterRot", master.transform,
					"sitaago", Jaw(Build.Obj("Sitaago", master.transform), true), "uwaago", Jaw(Build.Obj("Uwaago", master.transform), false),
					"masRot2", Build.Obj("MasRot2", master.transform).transform);
			}
			else actor = a.AddComponent<Actor>();
			// All four actors share the same talk offsets.
			Build.Set(actor, "talkOffset", new Vector3(0, 1.2f, 0), "sideTalkOffset", new Vector3(1.5f, 0.5f, 0));
		}
		return g;
	}

	// the looks of the units that have their own: parts under the visual, blank art (Ovalizer's cube has 24 corners)
	static void Look(string name, GameObject visual)
	{
		var v = visual.transform;
		// The part helper makes a blank quad under the given parent and returns its renderer.
		Func<string, Transform, Renderer> part = (n, p) => Build.Quad(n, p).GetComponent<MeshRenderer>();
		if (name == "Coco") Build.Add<Coco>(visual, "visual", part("Body", v));
		if (name == "Mold") Build.Add<Mold>(visual, "fire1", part("Fire1", v), "fire2", part("Fire2", v), "fire3", part("Fire3", v));
		if (name == "Ovalizer")
		{
			var body = Build.Quad("Body", v);
			// The mesh is given 24 vertices, all left at the origin.
			body.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[24] };
			Build.Add<Ovalizer>(body, "myFilter", body.GetComponent<MeshFilter>(), "myRenderer", body.GetComponent<MeshRenderer>());
		}
		// Only Lycorita goes past this point.
		if (name != "Lycorita") return;
		var look = Build.Obj("Look", v);
		var cyl = Build.Obj("Body", look.transform).transform;
		// Lycorita's outer and inner renderers hang from the Body cylinder, while the eye, dark
		// and three Tb parts hang from Look. Each texture is a blank 16x16.
		Build.Add<Lycorita>(look, "lll", cyl, "visual", look, "front", new Texture2D(16, 16), "back", new Texture2D(16, 16), "widthMapSrc", new Texture2D(16, 16),
			"outerRenderer", part("Outer", cyl), "innerRenderer", part("Inner", cyl), "eye", part("Eye", look.transform), "dark", part("Dark", look.transform),
			"tb1", part("Tb1", look.transform), "tb2", part("Tb2", look.transform), "tb3", part("Tb3", look.transform));
	}

	// a jaw of TRE's holding its tooth; the lower jaw's is the other tooth, that wobbles
	public static Transform Jaw(GameObject jaw, bool other)
	{
		// The lower jaw's tooth gets both Tooth and OtherTooth. The return value is the jaw, not
		// the tooth.
		var t = Build.Quad(other ? "OtherTooth" : "Tooth", jaw.transform);
		t.AddComponent<Tooth>();
		if (other) t.AddComponent<OtherTooth>();
		return jaw.transform;
	}

	static GameObject Skin()
	{
		// The skin stands at z 5 from the origin.
		var g = Build.Obj("BackWalker", null, 0, 0, 5);
		var center = Build.Obj("Center", g.transform);
		var quad = Build.Quad("Back", center.transform);
		// MakeBB is handed the Back quad's own mesh filter.
		Build.Add<MakeBB>(quad, "ko", quad.GetComponent<MeshFilter>());
		Build.Add<BackWalker>(g, "air", g.AddComponent<AudioSource>(), "center", center.transform, "renderer", quad.GetComponent<MeshRenderer>());
		return g;
	}
}
