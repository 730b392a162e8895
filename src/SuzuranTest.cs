/*
 * Starts loading "suzuranV2" through LoadMGB in Awake, before any Start runs.
 */
using UnityEngine;

public class SuzuranTest : MGBedActor
{
	private void Awake()
	{
		StartCoroutine(LoadMGB("suzuranV2"));
	}
}
