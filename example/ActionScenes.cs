using UnityEngine;

public static class ActionScenes
{
	public static void Register()
	{
	}
}
