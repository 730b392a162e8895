using UnityEngine;

public static class UnitPrefabs
{
	public static void Register()
	{
	}
}
