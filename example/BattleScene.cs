/*
 * Registers the board battle with EngineHost: the "MainGame" scene, one "Enemies/" prefab per row
 * of the enemy table and one per item kind. Enemy and Item each make a root object with a "Visual"
 * quad and fill the added component's fields by name through Build.Set, so each table column has
 * to match a field name on that class or a base class. MainGame builds the camera, board, enemy
 * and player managers, factory, info texts and result menu, then hands them all to Tz3MainSystem.
 * Several parts are made inactive originals for cloning. MainGame and some enemies load other
 * "Enemies/" prefabs, so Register must have run before the scene is loaded.
 */
using System;
using System.Linq;
using UnityEngine;
using static Build;

// The board battle: the "MainGame" scene (Tz3MainSystem and its parts) and the "Enemies/CODE" prefabs.
// Board cell n sits at (n % 9 - 4, n / 9 - 4) on the grid; the camera looks at it from z -7.8.
public static class BattleScene
{
	// code, class, w, h, maxHP, attack, chargeMax, damagePoint, weakPoint, firstArmor, growArmor, moveStyle (0 None, 1 Turn, 2 Action), moveMax
	static readonly object[][] Enemies =
	{
		new object[] { "Norterm", typeof(Tz3Enemy), 1, 1, 80, 18, 7f, new[] { 0 }, new int[0], 0, 0, 2, 3 },
		new object[] { "BlueThing", typeof(Tz3Enemy), 1, 1, 40, 10, 6f, new[] { 0 }, new int[0], 0, 0, 2, 2 },
		new object[] { "PracNorterm", typeof(Tz3Enemy), 1, 1, 160, 3, 8f, new[] { 0 }, new int[0], 0, 0, 1, 2 },
		new object[] { "PracNorterm2", typeof(Tz3Enemy), 1, 1, 9000, 99999, 6f, new[] { 0 }, new int[0], 0, 0, 0, 0 },
		new object[] { "PracBlueThing", typeof(Tz3Enemy), 1, 1, 30, 5, 10f, new[] { 0 }, new int[0], 0, 0, 0, 0 },
		new object[] { "LargeBlueThing", typeof(LargeBlueThing), 2, 2, 180, 22, 9f, new[] { 0, 1, 2, 3 }, new int[0], 2, 1, 1, 2 },
		new object[] { "LikeFlower", typeof(LikeFlower), 1, 1, 60, 0, 6f, new[] { 0 }, new int[0], 0, 0, 2, 2 },
		new object[] { "NatureScene", typeof(NatureScene), 2, 2, 200, 15, 10f, new[] { 0, 1, 2, 3 }, new int[0], 0, 0, 1, 2 },
		new object[] { "BloodyScene", typeof(BloodyScene), 2, 2, 140, 20, 9f, new[] { 0, 1 }, new[] { 2, 3 }, 0, 0, 1, 2 },
		new object[] { "Blood", typeof(Blood), 1, 1, 1, 0, 0f, new[] { 0 }, new int[0], 0, 0, 0, 2 },
		new object[] { "Sickler", typeof(Sickler), 3, 3, 160, 24, 8f, new[] { 0, 2, 6, 8 }, new[] { 4 }, 0, 0, 1, 2 },
		new object[] { "DamagePoint", typeof(DamagePoint), 1, 1, 1, 0, 0f, new[] { 0 }, new int[0], 0, 0, 0, 0 },
		new object[] { "Torto", typeof(Torto), 2, 1, 120, 20, 8f, new[] { 0, 1 }, new int[0], 2, 1, 1, 2 },
		new object[] { "Torto4", typeof(Torto4), 2, 2, 220, 28, 9f, new[] { 0, 1, 2, 3 }, new int[0], 4, 2, 1, 2 },
		new object[] { "UFO", typeof(UFO), 5, 3, 160, 15, 12f, new[] { 6, 8 }, new[] { 7 }, 0, 0, 1, 2 },
		new object[] { "UFOAttacker", typeof(Tz3Enemy), 1, 1, 50, 14, 5f, new[] { 0 }, new int[0], 0, 0, 0, 0 },
		new object[] { "Voltam", typeof(Voltam), 1, 1, 120, 20, 8f, new[] { 0 }, new int[0], 0, 0, 1, 2 },
		new object[] { "erd", typeof(erd), 1, 1, 1, 0, 2f, new[] { 0 }, new int[0], 0, 0, 0, 0 },
		new object[] { "Ozo", typeof(Ozo), 1, 1, 1, 0, 0f, new[] { 0 }, new int[0], 0, 0, 0, 0 },
	};
	// the four item kinds of Tz3PlayerManager.ItemBreak (1 heal, 2 attack, 3 skill, 4 mirror), in the order of itemOrgs
	public static readonly string[] Items = { "ItemHeal", "ItemAttack", "ItemSkill", "ItemMirror" };

	/// <summary>
	/// Each enemy row becomes "Enemies/" plus its code, such as "Enemies/Norterm", and each item
	/// becomes "Enemies/" plus its name, such as "Enemies/ItemHeal".
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene("MainGame", MainGame);
		foreach (var e in Enemies)
		{
			var d = e;
			EngineHost.RegisterPrefab("Enemies/" + d[0], () => Enemy(d));
		}
		for (int i = 0; i < Items.Length; i++)
		{
			// The closure captures this per-iteration local instead of i, because a for loop
			// shares one i across iterations, which would end at 4. Items[0] "ItemHeal" gets kind
			// 1, and Item maps it back with Items[kind - 1].
			int kind = i + 1;
			EngineHost.RegisterPrefab("Enemies/" + Items[i], () => Item(kind));
		}
	}

	/// <summary>
	/// d is one table row, read by the column order in the comment above the table.
	/// </summary>
	static GameObject Enemy(object[] d)
	{
		var g = Obj((string)d[0]);
		var visual = Quad("Visual", g.transform);
		var e = (Tz3Enemy)g.AddComponent((Type)d[1]);
		// MoveStyle is a non-public enum nested in Tz3Enemy, so it is reached by reflection, and
		// Enum.ToObject turns the int column (0, 1 or 2) into a value of that enum type for the
		// field.
		var style = Enum.ToObject(typeof(Tz3Enemy).GetNestedType("MoveStyle", System.Reflection.BindingFlags.NonPublic), d[11]);
		// Set looks each name up on the added class and then on its base classes, and throws
		// MissingFieldException on any name it cannot find. For the Norterm row this sets w 1, h
		// 1, maxHP 80, attack 18 and chargeMax 7.
		Set(e, "myRenderer", visual.GetComponent<MeshRenderer>(), "w", d[2], "h", d[3], "maxHP", d[4], "attack", d[5], "chargeMax", d[6],
			"damagePoint", d[7], "weakPoint", d[8], "firstArmor", d[9], "growArmor", d[10], "moveStyle", style, "moveMax", d[12]);
		// The visual spans w by h cells, so UFO's quad is 5 wide and 3 high.
		visual.transform.localScale = new Vector3((int)d[2], (int)d[3], 1);
		var rend = visual.GetComponent<MeshRenderer>();
		// Some classes need extra references. BloodyScene, LargeBlueThing, Sickler and UFO load
		// other rows' prefabs, which this same Register loop also registers.
		switch ((string)d[0])
		{
			case "BloodyScene": Set(e, "blood", Resources.Load<GameObject>("Enemies/Blood")); break;
			case "LargeBlueThing": Set(e, "blue", Resources.Load<GameObject>("Enemies/BlueThing")); break;
			case "Sickler": Set(e, "damageOrg", Resources.Load<GameObject>("Enemies/DamagePoint"), "visual", visual.transform); break;
			case "UFO": Set(e, "attacker", Resources.Load<GameObject>("Enemies/UFOAttacker")); break;
			case "Torto": case "Torto4": Set(e, "rend", rend); break;
			case "Voltam": Set(e, "rend", rend, "def", new Texture2D(4, 4), "atk", new Texture2D(4, 4)); break;
		}
		return g;
	}

	/// <summary>
	/// kind runs from 1 to 4 in Items order: heal, attack, skill, mirror.
	/// </summary>
	static GameObject Item(int kind)
	{
		var g = Obj(Items[kind - 1]);
		var visual = Quad("Visual", g.transform);
		// The item gets the same fields as a 1x1 enemy with one HP, firstArmor -10 and moveStyle
		// 0, which is the table's None.
		Add<Tz3ItemObject>(g, "kind", kind, "myRenderer", visual.GetComponent<MeshRenderer>(), "w", 1, "h", 1, "maxHP", 1,
			"damagePoint", new[] { 0 }, "weakPoint", new int[0], "firstArmor", -10, "moveMax", 2,
			"moveStyle", Enum.ToObject(typeof(Tz3Enemy).GetNestedType("MoveStyle", System.Reflection.BindingFlags.NonPublic), 0));
		return g;
	}

	// an inactive original that the code clones
	static T Original<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }
	static GameObject Original(GameObject g) { g.SetActive(false); return g; }

	/// <summary>
	/// idleOn is true only for the skill bar below. The enemy and hero bars keep false and become
	/// inactive originals.
	/// </summary>
	static Tz3EnemyLifebar Lifebar(string name, Transform parent, bool idleOn = false)
	{
		var q = Quad(name, parent);
		return Add<Tz3EnemyLifebar>(q, "myRenderer", q.GetComponent<MeshRenderer>(), "idleOn", idleOn);
	}

	// What a run started at MainGame itself lacks (the menus set these): the skin, and Normal's stage.
	static void Defaults()
	{
		// Each default applies only while the value is null, so whatever the menus set before
		// loading this scene is kept.
		if (Tz3MainSystem.skinName == null) Tz3MainSystem.skinName = "BackWalker";
		// A tutorial run leaves json null instead of falling back to the normal stage.
		if (Tz3MainSystem.json == null && !Tz3MainSystem.isTutorial)
		{
			// This is the same "normal" asset that StageSelect passes as its Normal stage.
			Tz3MainSystem.json = Resources.Load<TextAsset>("normal");
			Tz3Utility.missionName = "Proto-Normal";
		}
	}

	static void MainGame()
	{
		// Defaults runs first, so the statics are set before any component is added.
		Defaults();
		var cam = MainCamera();
		// The curtain sits at local z 1 in front of the camera and starts with its renderer off.
		var curtain = Quad("Curtain", cam.transform, 0, 0, 1);
		curtain.GetComponent<MeshRenderer>().enabled = false;
		Add<Tz3CameraWork>(cam.gameObject, "curtain", curtain.GetComponent<MeshRenderer>());
		// At local z 0.9 the fade quad is nearer the camera than the curtain.
		var fade = Quad("Fade", cam.transform, 0, 0, 0.9f);
		fade.AddComponent<FadeInner>();
		fade.AddComponent<FadeOuter>();
		Obj("Rez").AddComponent<Rez>();
		Obj("Sound2").AddComponent<Sound2>();
		// With a null parent, the talk manager and its inactive bubble template sit at the scene
		// root.
		TheaterScenes.AddTalkManager(null);
		var sys = Obj("MainSystem");

		// the board: 81 cells cloned from an original, line materials 1..4 and cell materials 0..4
		var board = Obj("Board");
		// One cell holds the Mass quad plus H and V line quads offset half a cell right and half a
		// cell up. The cell then becomes the inactive gridPrefab that is cloned for the board.
		var cell = Obj("Cell", board.transform);
		Add<Tz3Grid>(cell, "m", Quad("Mass", cell.transform).GetComponent<MeshRenderer>(),
			"h", Quad("H", cell.transform, 0.5f, 0).GetComponent<MeshRenderer>(), "v", Quad("V", cell.transform, 0, 0.5f).GetComponent<MeshRenderer>());
		// Each Mat call makes a separate material with its own blank texture, so changing one line
		// or cell material leaves the others as they are.
		var grid = Add<Tz3GridManager>(board, "gridPrefab", Original(cell),
			"lines", Enumerable.Range(0, 4).Select(i => Mat()).ToArray(), "mass", Enumerable.Range(0, 5).Select(i => Mat()).ToArray());

		// enemies stand at (x + w/2, y + h/2) from the board's corner
		var em = Obj("Enemies", board.transform, -4.5f, -4.5f, -0.1f);
		// The corner (-4.5, -4.5) is half a cell below cell 0's centre (-4, -4). A 1x1 enemy at x
		// 0, y 0 therefore stands at (0.5, 0.5) from the corner, which is (-4, -4) on the board. z
		// -0.1 puts it slightly toward the camera.
		var shield = Original(Quad("Shield", em.transform));
		// The item prefabs are loaded in Items order, so itemOrgs[kind - 1] is the prefab for that
		// kind.
		var enemyManager = Add<Tz3EnemyManager>(em, "shieldOrg", shield, "lifeBarOrg", Original(Lifebar("EnemyLife", em.transform)),
			"itemOrgs", Items.Select(n => Resources.Load<GameObject>("Enemies/" + n).GetComponent<Tz3Enemy>()).ToArray());

		// The damage text gets its Tz3Damage with an empty sub-text array and is only then made an
		// inactive original.
		var damage = Text("Damage", board.transform, "", 0, 0, -0.5f);
		var damageOrg = Add<Tz3Damage>(damage.gameObject, "textMesh", damage, "subTtextMesh", new TextMesh[0]);
		Original(damage.gameObject);
		var effect = Quad("AttackEffect", board.transform);
		Add<Tz3AttackEffect>(effect, "myRenderer", effect.GetComponent<MeshRenderer>());
		Original(effect);

		// the heroes' side: life bars, the skill gauge and the four next counts
		var pm = Obj("Players", null, -7, -4);
		// The four Next counts sit 1.5 left of Players at y 0, 1.2, 2.4 and 3.6, counted from (-7,
		// -4).
		var nexts = Enumerable.Range(0, 4).Select(i => Text("Next" + i, pm.transform, "", -1.5f, i * 1.2f)).ToArray();
		// The hero life bar is a cloned original, but the skill bar stays live.
		var playerManager = Add<Tz3PlayerManager>(pm, "lifeBarOrg", Original(Lifebar("HeroLife", pm.transform)),
			"skillBar", Lifebar("SkillBar", pm.transform, true), "nexts", nexts);

		var chip = Original(Quad("Chip", board.transform));
		var force = Quad("nISqForce", board.transform);
		Add<Tz3AttackEffect>(force, "myRenderer", force.GetComponent<MeshRenderer>());
		var caller = Text("Caller", null, "", 0, 0, -1);
		// The DeadTest on the inactive chip and the inactive force effect go to the factory as its
		// templates.
		Add<Tz3Factory>(Obj("Factory"), "deadTest", chip.AddComponent<DeadTest>(), "noizTex", new Texture2D(16, 16),
			"nISqForceOrg", Original(force), "kariCaller", caller);
		// The caller text is handed over first and deactivated afterwards.
		caller.gameObject.SetActive(false);

		var info = Obj("Info", null, 6.5f, 2);
		var infoManager = Add<Tz3InfoManager>(info, "hitsText", Text("Hits", info.transform, "", 0, 0), "chainsText", Text("Chains", info.transform, "", 0, -1),
			"damageText", Text("TotalDamage", info.transform, "", 0, -2));

		// the result menu, shown once every phase is cleared
		var menu = Obj("Result", null, 0, 0, -2);
		// The buttons target sys, which only gets its Tz3MainSystem at the end of this method.
		Add<Tz3Button>(Text("Tweet", menu.transform, "Tweet", 0, 0.5f).gameObject, "target", sys, "message", "Tweet");
		Add<Tz3Button>(Text("BackMenu", menu.transform, "Back to menu", 0, -0.5f).gameObject, "target", sys, "message", "BackMenu");
		menu.SetActive(false);

		// Tz3MainSystem is added last, once every part it refers to exists.
		Add<Tz3MainSystem>(sys, "info", infoManager, "pManager", playerManager, "attackEffect", effect, "gManager", grid,
			"enemyManager", enemyManager, "damageOrg", damageOrg, "menu", menu);
		// The enemy manager was built before Tz3MainSystem existed, so its back reference is
		// filled in here.
		Set(enemyManager, "main", sys.GetComponent<Tz3MainSystem>());
	}
}
