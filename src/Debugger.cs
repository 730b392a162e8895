/*
 * Hands a message to Unity's console log, adding nothing to it.
 */
using UnityEngine;

public static class Debugger
{
	public static void Log(string kore)
	{
		Debug.Log(kore);
	}
}
