using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The board battle (MainGame): a won turn through the host, then the rules it rests on.
public class BattleTests
{
	const BindingFlags F = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
	static object Get(object o, string n)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType) { var f = t.GetField(n, F | BindingFlags.DeclaredOnly); if (f != null) return f.GetValue(o); }
		throw new MissingFieldException(n);
	}
	static T Get<T>(object o, string n) { return (T)Get(o, n); }
	static object Call(object o, string n, params object[] a) { return o.GetType().GetMethod(n, F).Invoke(o, a); }
	static float CX(int c) { return (c % 9 + 4) * 60f; }
	static float CY(int c) { return c / 9 * 60f + 30f; }

	class Board
	{
		public HostRun run; public Tz3MainSystem ms; public Tz3EnemyManager em; public Tz3PlayerManager pm; public Tz3GridManager gm;
		public List<Tz3Enemy> Enemies { get { return Get<LinkedList<Tz3Enemy>>(em, "enemies").Where(e => e != null).ToList(); } }
		public int Hp(object o) { return Get<int>(o, o is Tz3Player ? "hp" : "HP"); }
		public Tz3Enemy Pop(string code, int x, int y, int item = 0)
		{
			em.FixPop(new Tz3EnData { code = code, x = x, y = y, item = item });
			var e = Enemies.Last();
			e.birth = false;
			return e;
		}
		public void Turn(MonoBehaviour m, IEnumerator work, int frames = 40) { m.StartCoroutine(work); run.Step(frames); }
		// fires the given fixed lines as AttackWork does at the end of the fuse
		public void Attack(params int[][] lines)
		{
			var k = Get<List<List<int>>>(ms, "kisekis");
			k.Clear();
			k.AddRange(lines.Select(l => l.ToList()));
			Turn(ms, (IEnumerator)Call(ms, "AttackWork"), 120);
		}
	}

	// MainGame with its battle loop stopped (loop false) so a test drives the parts itself
	static Board Load(string first = "Stigma", string second = "nISq", bool loop = false)
	{
		Tz3MainSystem.json = null;
		Tz3MainSystem.isTutorial = false;
		Tz3Utility.ultra = false;
		Tz3Enemy.enemyTime = false;
		Tz3PlayerManager._1stUnit = first;
		Tz3PlayerManager._2ndUnit = second;
		var b = new Board { run = new HostRun("MainGame").Step() };
		b.ms = b.run.Find<Tz3MainSystem>(); b.em = b.run.Find<Tz3EnemyManager>(); b.pm = b.run.Find<Tz3PlayerManager>(); b.gm = b.run.Find<Tz3GridManager>();
		if (!loop) b.ms.StopAllCoroutines();
		return b;
	}

	[Fact]
	public void AWonTurnThroughMainGame()
	{
		var b = Load(loop: true);
		b.run.Step(175);
		Assert.True(b.run.Has("text Caller: phase 1"));
		var norterm = b.Enemies.First(e => e.x == 2 && e.y == 4);
		// Stigma's first count is 6: a drag up column 2 from lit cell 11 to lit cell 65 crosses the Norterm at 38.
		b.gm.grids[11].Core = 1;
		b.gm.grids[65].Core = 1;
		EngineHost.MovePointer(CX(11), CY(11));
		b.run.Step();
		EngineHost.PressMouse(0);
		for (int c = 11; c <= 65; c += 9) { EngineHost.MovePointer(CX(c), CY(c)); b.run.Step(); }
		EngineHost.ReleaseMouse(0);
		Assert.Single(Get<List<List<int>>>(b.ms, "kisekis"));
		Assert.True(b.run.Has("text Next0: 4"));
		b.run.Step(420);
		Assert.True(b.run.Has("text Chains: 6chains"));
		Assert.True(b.run.Has("text Hits: 1hits"));
		Assert.Contains(b.run.Lines, l => l.Contains("text Damage(Clone): "));
		Assert.Contains(b.run.Lines, l => l.Contains("text TotalDamage: "));
		Assert.True(norterm.ratio < 1);
		Assert.Empty(Get<List<List<int>>>(b.ms, "kisekis"));
		// a full board leaves no cell for the next core: the frames still return
		foreach (var g in b.gm.grids) g.Core = 1;
		var steps = new System.Threading.Thread(() => b.run.Step(300)) { IsBackground = true };
		steps.Start();
		Assert.True(steps.Join(10000));
		EngineHost.PressKey(KeyCode.P);
		b.run.Step();
		Assert.Equal(0f, Time.timeScale);
		EngineHost.ReleaseKey(KeyCode.P);
		b.run.Step();
		EngineHost.PressKey(KeyCode.P);
		b.run.Step();
		Assert.Equal(1f, Time.timeScale);
		EngineHost.ReleaseKey(KeyCode.P);
		EngineHost.PressKey(KeyCode.Escape);
		b.run.Step(2);
		EngineHost.ReleaseKey(KeyCode.Escape);
		Assert.True(b.run.Has("scene MainMenu"));
		Assert.Empty(b.run.Errors);
	}

	[Fact]
	public void LinesTakeNeighboursWithTwoTurnsAtMostAndNoSegmentTwiceAndStartAndEndOnCores()
	{
		var b = Load();
		Func<int[], int, bool> check = (line, num) => { Build.Set(b.ms, "kiseki", line.ToList()); return (bool)Call(b.ms, "CheckKiseki", num); };
		b.gm.grids[5].Core = 1;
		EngineHost.PressMouse(0);
		b.run.Step();
		Assert.True(check(new int[0], 5));
		Assert.False(check(new int[0], 6));
		Assert.True(check(new[] { 0, 1, 2 }, 3));
		Assert.False(check(new[] { 0, 1, 2 }, 12));
		Assert.False(check(new[] { 0, 1, 2 }, 1));
		Assert.True(check(new[] { 0, 1, 10, 19, 20 }, 21));
		Assert.False(check(new[] { 0, 1, 10, 19, 20 }, 29));
		Get<List<List<int>>>(b.ms, "kisekis").Add(new List<int> { 3, 12 });
		Assert.False(check(new[] { 2, 3 }, 12));
		// CheckCore: the first line from a lit cell to any core; later ones must end on a fixed end
		var first = new List<int> { 5, 6, 7 };
		b.gm.grids[7].Core = 0;
		Assert.False(b.gm.CheckCore(first, true));
		b.gm.grids[7].Core = 1;
		Assert.True(b.gm.CheckCore(first, true));
		Assert.True(b.gm.grids[5].delete && b.gm.grids[7].Core == 2);
		b.gm.grids[30].Core = 1; b.gm.grids[32].Core = 1;
		Assert.False(b.gm.CheckCore(new List<int> { 30, 31, 32 }, false));
		Assert.True(b.gm.CheckCore(new List<int> { 30, 21, 12, 3, 4, 5 }, false));
	}

	[Fact]
	public void AttackWalksChainedLinesAndAStunPausesThenHitsAgain()
	{
		var b = Load();
		var e = b.Pop("Norterm", 5, 4);
		Build.Set(e, "armor", 2);
		// 42 fires first, walks to 40, which starts the line ending there; the line ending at 0 never runs
		b.Attack(new[] { 40, 41, 42 }, new[] { 22, 31, 40 }, new[] { 9, 0 });
		Assert.Equal(5, Get<int>(b.ms, "combo"));
		Assert.Equal(2, Get<int>(b.ms, "hit"));
		Assert.Equal(0, Get<int>(e, "armor"));
		Assert.True(e.ratio < 1 && Get<int>(e, "stun") == 1);
		Assert.True(b.run.Has("sound shieldBreak"));
	}

	[Fact]
	public void EnemyDamageArmorBreakWaterSlowAndWeakPoints()
	{
		var b = Load();
		var e = b.Pop("Norterm", 4, 4);
		Build.Set(e, "armor", 6);
		e.Damage(30, 40, 0, 2);
		Assert.Equal(70, b.Hp(e));
		Assert.True(e.Damage(30, 40, 0, 4));
		Assert.Equal(70, b.Hp(e));
		Build.Set(e, "armor", 2);
		e.Damage(30, 40, 0, 2, false, true);
		Assert.Equal(40, b.Hp(e));
		e.Damage(10, 40, 8, 0);
		e.Damage(10, 40, 8 | 2, 0);
		Assert.Equal(40 - 12 - 14, b.Hp(e));
		b.Turn(e, e.TurnCheck());
		Assert.Equal(2, Get<int>(e, "whater"));
		Assert.Equal(1, Get<int>(e, "slowTime"));
		Build.Set(e, "charge", 0f);
		e.Charge();
		Assert.Equal(Time.deltaTime / Mathf.Sqrt(2), Get<float>(e, "charge"), 4);
		var s = b.Pop("Sickler", 0, 0);
		bool stun = false;
		b.em.AttackEnemies(10, 10, ref stun, 0, 2);
		Assert.Equal(160 - 40, b.Hp(s));
		Assert.True(b.run.Has("sound decide"));
	}

	[Fact]
	public void EnemyMoveFindsFreeSpotsInReach()
	{
		var b = Load();
		var a = b.Pop("Norterm", 4, 4);
		var m = b.Pop("BlueThing", 4, 5);
		for (int i = 0; i < 30; i++)
		{
			int ox = m.x, oy = m.y;
			Tz3EnemyManager.CallEnemyMove(m, false);
			Assert.False(m.x == 4 && m.y == 4);
			Assert.True((m.x - ox) * (m.x - ox) + (m.y - oy) * (m.y - oy) <= 6.25f);
			Assert.True(m.x > 0 && m.x < 8 && m.y > 0 && m.y < 8);
		}
		a.w = a.h = 9; a.x = a.y = 0;
		int at = m.x + m.y * 9;
		Tz3EnemyManager.CallEnemyMove(m, true);
		Assert.Equal(at, m.x + m.y * 9);
		Assert.True(b.run.Has("BlueThing(Clone) warning: space is too narrow"));
	}

	[Fact]
	public void ItemsDropFromHaveItemAndGreedAndEachKindActs()
	{
		var b = Load();
		Func<int> items = () => b.Enemies.Count(e => e is Tz3ItemObject);
		Action<Tz3Enemy, int> kill = (e, flag) => { e.Damage(999, 40, flag, 0, false, true); while (b.em.DeathEnemy(40) != -1) { } };
		kill(b.Pop("PracBlueThing", 4, 4, -3), 0);
		kill(b.Pop("Norterm", 4, 4, 4), 0);
		Assert.Equal(0, items());
		kill(b.Pop("Norterm", 4, 4, 3), 0);
		Assert.Equal(1, items());
		kill(b.Pop("Norterm", 2, 2), 4);
		Assert.Equal(2, items());
		Assert.Contains(b.run.Lines, l => l.EndsWith("sound defeat"));
		Tz3PlayerManager.DamageFrag(200);
		Tz3Enemy[] kinds = BattleScene.Items.Select(n => b.Pop(n, 0, 0)).ToArray();
		foreach (var k in kinds) k.Damage(1, 0, 0, 0, false);
		Assert.Equal(420 - 200 + 105, b.Hp(Tz3PlayerManager.Forward));
		Assert.Equal(2, Tz3PlayerManager.AtkRatio);
		Assert.Equal(100, Get<int>(b.pm, "tp"));
		Assert.True(Get<bool>(b.pm, "mirror"));
		Assert.True(kinds.All(k => k.isDead));
	}

	[Fact]
	public void PlayerDamageMirrorStigmirrorNorplusHealSplitAndDamageCurve()
	{
		var b = Load();
		var src = b.Pop("PracNorterm2", 0, 0);
		var front = Tz3PlayerManager.Forward;
		Tz3PlayerManager.Mirror = true;
		Tz3Enemy.enemyTime = true;
		Tz3PlayerManager.CallPlayerDamage(src, 50);
		Tz3PlayerManager.CallPlayerDamage(src, 50);
		Assert.Equal(420, b.Hp(front));
		b.pm.Turn();
		Tz3Enemy.enemyTime = false;
		Tz3PlayerManager.StigMirror = true;
		Tz3PlayerManager.CallPlayerDamage(src, 50);
		Assert.Equal(9000 - 150, b.Hp(src));
		Assert.Equal(420, b.Hp(front));
		Tz3PlayerManager.NorPlus();
		Tz3PlayerManager.CallPlayerDamage(src, 40);
		Assert.Equal(420 - 32, b.Hp(front));
		Assert.Equal(20, Get<int>(b.pm, "tp"));
		Build.Set(front, "hp", 400);
		Build.Set(Tz3PlayerManager.Back, "hp", 100);
		Tz3PlayerManager.PublicHeal(0.75f);
		Assert.Equal(400 + 15, b.Hp(front));
		Assert.Equal(100 + 256, b.Hp(Tz3PlayerManager.Back));
		// Stigma: 24 at combo 0, 44 at 16, 84 at 32, each shaken by up to a fifth; limit breaks stretch the curve
		foreach (var (combo, lb, want) in new[] { (0, 0, 24), (16, 0, 44), (32, 0, 84), (64, 0, 84), (32, 1, 144), (32, 2, 224) })
		{
			int d = front.CalcDamages(combo, lb);
			Assert.InRange(d, want * 0.8f - 1, want * 1.2f + 1);
		}
	}

	[Fact]
	public void SwapFallReviveAndGameOver()
	{
		var b = Load(loop: true);
		b.run.Step(200);
		b.em.StopAllCoroutines();
		b.pm.Change();
		Assert.Equal("nISq", Tz3PlayerManager.Forward.name);
		Tz3PlayerManager.DamageFrag(999);
		b.run.Step(20);
		Assert.Equal("Stigma", Tz3PlayerManager.Forward.name);
		b.pm.Change();
		Assert.True(b.run.Has("sound out"));
		var fallen = Tz3PlayerManager.Back;
		b.pm.Turn();
		Assert.True(fallen.Dead);
		b.run.Step(2400);
		fallen.TurnCheck();
		Assert.False(fallen.Dead);
		Assert.Equal(36, b.Hp(fallen));
		fallen.Damage(999);
		b.pm.Phase();
		Assert.Equal(36, b.Hp(fallen));
		fallen.Damage(999);
		Tz3PlayerManager.DamageFrag(999);
		b.run.Step(30);
		Assert.True(b.pm.gameover);
		b.run.Step(300);
		Assert.True(b.run.Has("text Caller: Game Over"));
		Assert.True(b.run.Has("scene MainMenu"));
	}

	static Board Boosted(string unit, Action<Board, Tz3Enemy> check, string code = "PracNorterm2")
	{
		var b = Load(unit);
		var e = b.Pop(code, 4, 4);
		Build.Set(e, "armor", 8);
		Build.Set(e, "charge", 5f);
		b.pm.AddSkill(400);
		EngineHost.PressMouse(1);
		b.Attack(new[] { 40, 41 });
		EngineHost.ReleaseMouse(1);
		b.run.Step(30);
		Assert.Equal(360, Get<int>(b.pm, "tp"));
		check(b, e);
		Assert.Empty(b.run.Errors);
		return b;
	}

	[Fact]
	public void EachBoostActsOnItsHit()
	{
		Assert.True(Boosted("Stigma", (b, e) => Assert.InRange(9000 - b.Hp(e), 12, 19)).run.Has("sound bokken"));
		Boosted("Mold", (b, e) => Assert.Equal(2, Get<int>(e, "armor")));
		Boosted("Norterm", (b, e) => Assert.Equal(3f, Get<float>(e, "charge")));
		Boosted("Lycorita", (b, e) => Assert.Equal(1, Get<int>(e, "preSlowTime")));
		Boosted("TRE", (b, e) => Assert.True(e.greed));
		Boosted("Whater", (b, e) => Assert.Equal(1, Get<int>(e, "preWhater")));
		Boosted("Vase", (b, e) => Assert.Equal(1, Get<int>(e, "seed")));
		Boosted("Phoveziks", (b, e) => Assert.Equal(6, Get<int>(e, "armor")));
		Boosted("Nechrono", (b, e) => Assert.True(b.run.Has("no chara!")));
		Boosted("Simurgh", (b, e) => { Assert.Equal(8, Get<int>(e, "armor")); Assert.Contains(b.Enemies, x => x is erd); });
		Boosted("Methia", (b, e) => { Assert.Equal(8, Get<int>(e, "armor")); Assert.Contains(b.Enemies, x => x is Ozo); });
		Boosted("Ovalizer", (b, e) => { b.gm.SetCore(0); Assert.Equal(1, b.gm.grids[40].Core); });
		// area boosts: one more enemy inside the pattern, one outside
		foreach (var (unit, inside, outside) in new[] { ("nISq", 42, 50), ("Zunu", 51, 60), ("Coco", 44, 50), ("Ancie", 50, 42) })
		{
			var b = Load(unit);
			var a = b.Pop("PracNorterm2", inside % 9, inside / 9);
			var o = b.Pop("PracNorterm2", outside % 9, outside / 9);
			b.Pop("PracNorterm2", 4, 4);
			Tz3PlayerManager.DamageFrag(100);
			b.pm.AddSkill(400);
			EngineHost.PressMouse(1);
			b.Attack(new[] { 40, 41 });
			EngineHost.ReleaseMouse(1);
			b.run.Step(40);
			Assert.True(a.ratio < 1, unit);
			Assert.Equal(1f, o.ratio);
			if (unit == "Ancie") Assert.True(b.Hp(Tz3PlayerManager.Forward) > 370 - 100);
		}
	}

	static Board Overdrive(string unit, Action<Board> setup, Action<Board> check)
	{
		var b = Load(unit);
		setup(b);
		b.pm.AddSkill(400);
		b.pm.PrepareOD();
		b.Turn(b.pm, b.pm.OD(), 200);
		Assert.True(b.run.Has("text Caller: " + Tz3PlayerManager.Forward.odName));
		check(b);
		Assert.Empty(b.run.Errors);
		return b;
	}

	[Fact]
	public void EachOverdriveActs()
	{
		Tz3Enemy e = null;
		Action<Board> none = b => { };
		Action<Board> hurt = b => { Tz3PlayerManager.DamageFrag(200); Build.Set(Tz3PlayerManager.Back, "hp", 60); };
		Overdrive("Stigma", none, b => Assert.True(Get<bool>(b.pm, "stigmirror")));
		Overdrive("Norterm", hurt, b => { Assert.Equal(1, Get<int>(b.pm, "norplus")); Assert.InRange(b.Hp(Tz3PlayerManager.Back), 60 + 135, 60 + 137); });
		Overdrive("Coco", hurt, b => Assert.InRange(b.Hp(Tz3PlayerManager.Back), 60 + 190, 60 + 192));
		Overdrive("Lycorita", none, b => Assert.Contains(b.Enemies, x => x is Tz3ItemObject));
		Overdrive("Whater", none, b => Assert.Equal(1, Tz3PlayerManager.WhaterBoost));
		Overdrive("Simurgh", none, b => Assert.Equal(1, Get<int>(b.pm, "simForce")));
		Overdrive("Methia", b => Tz3EnemyManager.InsertEnemy(UnityEngine.Object.Instantiate(Resources.Load<Ozo>("Enemies/Ozo")), 10), b => Assert.True(Get<bool>(b.Enemies.OfType<Ozo>().First(), "eternal")));
		Overdrive("Ovalizer", b => e = b.Pop("Norterm", 4, 4), b => Assert.True(e.isDead));
		Overdrive("nISq", b => { e = b.Pop("PracNorterm2", 4, 4); Build.Set(e, "armor", 8); }, b => { Assert.Equal(9000 - 40, b.Hp(e)); Assert.Equal(0, Get<int>(e, "armor")); });
		Overdrive("Mold", b => { e = b.Pop("PracNorterm2", 0, 0); e.w = e.h = 9; Build.Set(e, "damagePoint", Enumerable.Range(0, 81).ToArray()); }, b => Assert.True(b.Hp(e) <= 9000 - 120 * 16));
		Overdrive("TRE", b => { b.Pop("ItemHeal", 3, 3); e = b.Pop("PracNorterm2", 4, 4); }, b => { Assert.True(b.Hp(e) < 9000); Assert.DoesNotContain(b.Enemies, x => x is Tz3ItemObject); });
		Overdrive("Ancie", b => Get<List<List<int>>>(b.ms, "kisekisLog").Add(new List<int> { 10, 11, 12 }), b =>
		{
			Assert.Equal(new[] { 10, 11, 12 }, Get<List<List<int>>>(b.ms, "kisekis").Single());
			Assert.Equal(2, b.gm.grids[12].Core);
			Assert.Equal("Lock", Get(b.ms, "phase").ToString());
		});
	}

	[Fact]
	public void EachEnemyClassTakesItsOwnTurn()
	{
		var b = Load();
		var front = Tz3PlayerManager.Forward;
		// a plain enemy charges for chargeMax seconds, blinks and strikes the front hero
		var n = b.Pop("Norterm", 0, 0);
		b.em.Run();
		b.run.Step(400);
		Assert.Equal(420, b.Hp(front));
		b.run.Step(80);
		Assert.True(b.Hp(front) < 420);
		b.em.StopAllCoroutines();
		n.Damage(40, 0, 0, 0);
		var flower = b.Pop("LikeFlower", 8, 0);
		b.Turn(flower, flower.ProgressWork());
		Assert.Equal(44, b.Hp(n));
		var nature = b.Pop("NatureScene", 7, 7);
		b.Turn(nature, nature.TurnCheck());
		Assert.Equal(64, b.Hp(n));
		var bloody = b.Pop("BloodyScene", 1, 5);
		b.Turn(bloody, bloody.TurnCheck());
		var blood = b.Enemies.OfType<Blood>().ToList();
		Assert.Equal(2, blood.Count);
		// no charge: the fixed 0.95 display
		Assert.All(blood, x => Assert.Equal(0.95f, Get<Renderer>(x, "myRenderer").material.GetFloat("_Charge")));
		int hp = b.Hp(front);
		blood[0].Damage(10, 0, 0, 0, false);
		Assert.Equal(hp - 30, b.Hp(front));
		for (int i = 0; i < 3; i++) b.Turn(blood[0], blood[0].TurnCheck(), 2);
		Assert.True(blood[0].isDead);
		var large = b.Pop("LargeBlueThing", 4, 1);
		b.Turn(large, large.TurnCheck());
		Assert.Single(b.Enemies, x => x.name == "BlueThing(Clone)");
		var sickler = b.Pop("Sickler", 4, 4);
		b.run.Step();
		Assert.Equal(new[] { 19, 1 }, sickler.children.Select(c => c.parentOffset));
		Assert.All(sickler.children, c => Assert.IsType<DamagePoint>(c));
		b.Turn(sickler, sickler.TurnCheck());
		Assert.Equal(new[] { 9, 11 }, sickler.children.Select(c => c.parentOffset));
		hp = b.Hp(front);
		sickler.children[0].Damage(10, 0, 0, 0, false);
		Assert.Equal(hp - 30, b.Hp(front));
		var ufo = b.Pop("UFO", 1, 1);
		b.run.Step();
		Assert.Equal(2, ufo.children.Count);
		ufo.SetXY(3 + 2 * 9, true);
		Assert.Equal(new[] { 2, 8 }, ufo.children.Select(c => c.x));
		var erd = b.Pop("erd", 8, 8);
		b.Turn(erd, erd.TurnCheck());
		Assert.True(erd.isDead);
		var torto = b.Pop("Torto", 6, 3);
		torto.Damage(60, 33, 0, 0, false, true);
		Assert.Equal(1f - torto.ratio * 0.75f, Get<MeshRenderer>(torto, "rend").material.color.r, 3);
		var torto4 = b.Pop("Torto4", 6, 6);
		b.run.Step();
		Assert.Equal(0.6f, Get<MeshRenderer>(torto4, "rend").material.color.g, 3);
		// Voltam: hit in attack mode it guards next turn (armor 16), hit in guard it strikes back double
		var v = b.Pop("Voltam", 2, 7);
		b.run.Step();
		Build.Set(v, "tomode", false);
		Call(v, "ChangeMode");
		v.Damage(1, 65, 0, 0);
		b.Turn(v, v.TurnCheck());
		Assert.Equal(32, Get<int>(v, "armor"));
		hp = b.Hp(front);
		v.Damage(1, 65, 0, 0);
		b.Turn(v, v.TurnCheck());
		Assert.True(b.Hp(front) < hp);
		Assert.Equal(0, Get<int>(v, "armor"));
		Assert.Empty(b.run.Errors);
	}
}
