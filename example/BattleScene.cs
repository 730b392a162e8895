using UnityEngine;

public static class BattleScene
{
	public static void Register()
	{
	}
}
