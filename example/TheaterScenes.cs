using UnityEngine;

public static class TheaterScenes
{
	public static void Register()
	{
	}
}
