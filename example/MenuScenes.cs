/*
 * Registers the board game's four menu scenes. MainMenu, StageSelect and UnitSelect use Menu for
 * their camera, button texts, help line and hidden curtain, then bind the buttons to a MenuHolder
 * and the scene's own menu component on the menu object. Each button sends its handler name as a
 * message to that object.
 */
using System.Linq;
using UnityEngine;
using static Build;

// The board game's menus: Title, MainMenu, UnitSelect, StageSelect.
public static class MenuScenes
{
	// every unit the board game knows (the Forward.name cases of Tz3MainSystem.AttackWork)
	public static readonly string[] Units = { "Stigma", "nISq", "Zunu", "Coco", "Lycorita", "Norterm", "TRE", "Mold",
		"Ancie", "Whater", "Simurgh", "Ovalizer", "Phoveziks", "Vase", "Lene", "Methia" };

	public static void Register()
	{
		EngineHost.RegisterScene("Title", Title);
		EngineHost.RegisterScene("MainMenu", MainMenu);
		EngineHost.RegisterScene("UnitSelect", UnitSelect);
		EngineHost.RegisterScene("StageSelect", StageSelect);
	}

	static void Title()
	{
		MainCamera();
		var start = Text("PressStart", null, "Click to start", 0, -2);
		Add<Tz3Title>(Obj("Title"), "mm", Quad("Logo", null, 0, 1).GetComponent<MeshRenderer>(),
			"holder", Add<MenuHolder>(Obj("TitleMenu"), "items", new[] { start.gameObject }));
	}

	// the menu object with its buttons (each a Tz3Button sending its handler to the menu), a help line and a closed curtain
	static (GameObject menu, Tz3Button[] buttons) Menu(string name, string help, params string[] handlers)
	{
		MainCamera();
		var menu = Obj(name);
		// Button i sits at y 2 - i, so four handlers stand at y 2, 1, 0 and -1. Each label is the
		// handler name it sends.
		var buttons = handlers.Select((h, i) => Add<Tz3Button>(Text(h, null, h, 0, 2 - i).gameObject, "target", menu, "message", h)).ToArray();
		Text("Help", null, help, 0, -4).gameObject.AddComponent<Tz3HelpMessage>();
		// The curtain at z -1 starts hidden and carries only a FadeOuter.
		var curtain = Quad("Curtain", null, 0, 0, -1);
		curtain.GetComponent<MeshRenderer>().enabled = false;
		curtain.AddComponent<FadeOuter>();
		return (menu, buttons);
	}

	static GameObject[] Items(Tz3Button[] buttons) { return buttons.Select(b => b.gameObject).ToArray(); }

	static void MainMenu()
	{
		var m = Menu("MainMenu", "Pick two units, or learn the rules", "Units", "Tutorial1", "Tutorial2", "Theater");
		// MenuHolder and Tz3MainMenu share the menu object that the buttons target.
		Add<Tz3MainMenu>(m.menu, "holder", Add<MenuHolder>(m.menu, "items", Items(m.buttons)));
	}

	static void StageSelect()
	{
		var m = Menu("StageSelect", "Choose a stage", "Normal", "Hard", "Ultra", "Back");
		Add<Tz3StageSelect>(m.menu, "holder", Add<MenuHolder>(m.menu, "items", Items(m.buttons)),
			"normal", Resources.Load<TextAsset>("normal"), "hard", Resources.Load<TextAsset>("hard"));
	}

	static void UnitSelect()
	{
		var m = Menu("UnitSelect", "Pick two units", "Decide", "Cancel", "Back");
		var menues = Obj("Menues");
		// The buttons move under Menues, which sits at the origin, so their positions do not
		// change.
		foreach (var b in m.buttons) b.transform.SetParent(menues.transform, false);
		var icons = Obj("Icons", menues.transform, 0, 3);
		var manager = m.menu.AddComponent<Tz3UnitSelectManager>();
		var selectors = Units.Select((u, i) =>
		{
			// Icons run eight to a row at x -7 + (i % 8) * 2 and y -(i / 8) * 1.5. Stigma (0) sits
			// at (-7, 0), Ancie (8) at (-7, -1.5) and Methia (15) at (7, -1.5), all offset by
			// Icons' y 3.
			var q = Quad(u, icons.transform, -7 + (i % 8) * 2, -(i / 8) * 1.5f);
			return Add<Tz3UnitSelector>(q, "myRenderer", q.GetComponent<MeshRenderer>(), "myManager", manager);
		}).ToArray();
		var datailer = Obj("Datailer", null, -3, 0);
		var fields = new[] { "name", "life", "atk", "tumo", "boost", "boostDesc", "OD", "ODDesc" };
		// Each field name is paired with a Text labelled with its first letter capitalised
		// ("boostDesc" becomes "BoostDesc") at y 3 - i. SelectMany flattens these into the name
		// and value pairs that Set reads.
		var panel = Add<UnitDatailManager>(datailer, fields.SelectMany((f, i) => new object[] { f, Text(char.ToUpper(f[0]) + f.Substring(1), datailer.transform, "", 0, 3 - i) }).ToArray());
		datailer.SetActive(false);
		var button = Text("DatailButton", null, "Detail");
		Add<UnitDatailer>(button.gameObject, "mngr", panel, "mother", manager);
		// The detail button stays as an inactive template, handed over as datailButtonOrg.
		button.gameObject.SetActive(false);
		// dButton is the first button, "Decide".
		Set(manager, "holder", Add<MenuHolder>(m.menu, "items", Items(m.buttons)),
			"menues", menues, "datailer", datailer, "datailButtonOrg", button.gameObject,
			"dButton", m.buttons[0], "iconManager", Add<Tz3IconManager>(icons, "icons", selectors));
	}
}
