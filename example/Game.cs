/*
 * Points Application.dataPath at the repository's src folder and registers the scenes and prefabs
 * of the six builder classes once. RepoRoot finds that folder by looking for
 * src/Assembly-CSharp.csproj.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Registers every scene and prefab the scripts ask for, and points Application.dataPath at src/.
public static class Game
{
	static bool registered;
	public static void Register()
	{
		// This runs before the registered check, so every call resets dataPath, while the builders
		// are registered only on the first call.
		Application.dataPath = Path.Combine(RepoRoot(), "src");
		if (registered) return;
		registered = true;
		MenuScenes.Register();
		UnitPrefabs.Register();
		BattleScene.Register();
		TheaterScenes.Register();
		ActionScenes.Register();
		MgbPrefab.Register();
	}

	public static string RepoRoot()
	{
		// First throws if the assembly has no "RepoRoot" metadata attribute.
		var built = typeof(Game).Assembly.GetCustomAttributes(typeof(AssemblyMetadataAttribute), false)
			.Cast<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;
		// Starting from the current directory, then the app's base directory, then the baked-in
		// path, each parent chain is climbed until one holds src/Assembly-CSharp.csproj.
		foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, built })
			for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "src", "Assembly-CSharp.csproj"))) return d.FullName;
		throw new DirectoryNotFoundException("no src/Assembly-CSharp.csproj above " + Directory.GetCurrentDirectory());
	}
}
