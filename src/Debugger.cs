using UnityEngine;

// Static: nothing for a scene to set.
public static class Debugger
{
	public static void Log(string kore)
	{
		Debug.Log(kore);
	}
}
