/*
 * On start, sets the fire1 and fire2 renderers to sorting order 1.
 */
using UnityEngine;

public class Mold : Actor
{
	private void Start()
	{
		fire1.sortingOrder = 1;
		fire2.sortingOrder = 1;
	}

	[SerializeField]
	private Renderer fire1;

	[SerializeField]
	private Renderer fire2;

	[SerializeField]
	private Renderer fire3;
}
