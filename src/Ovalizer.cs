/*
 * Colours the first four of the mesh's 24 vertices white and the rest black; Mesh.colors needs one
 * entry per vertex. Then, every 0.1 seconds, it sets _MyTime, which cycles from 0 to 2 every two
 * thirds of a second, and bobs the renderer by up to 0.02.
 */
using System.Collections;
using UnityEngine;

public class Ovalizer : Actor
{
	private void Start()
	{
		MakeMesh();
		StartCoroutine("MainMethod");
	}

	private IEnumerator MainMethod()
	{
		while (true)
		{
			myRenderer.material.SetFloat("_MyTime", Time.time * 3f % 2f);
			myRenderer.transform.localPosition = Vector3.up * Mathf.Sin(Time.time * 2f) * 0.02f;
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void MakeMesh()
	{
		Mesh mesh = myFilter.mesh;
		Color[] colors = new Color[24];
		for (int i = 0; i < 24; i++)
		{
			colors[i] = ((i < 4) ? Color.white : Color.black);
		}
		mesh.colors = colors;
		myFilter.mesh = mesh;
	}

	[SerializeField]
	private MeshFilter myFilter;

	[SerializeField]
	private MeshRenderer myRenderer;
}
