using UnityEngine;

public static class MgbPrefab
{
	public static void Register()
	{
	}
}
