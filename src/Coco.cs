/*
 * Endlessly bobs the renderer up and down and rocks it about the Z axis, updating every 0.1
 * seconds from a coroutine started in Start.
 */
using UnityEngine;
using System.Collections;

public class Coco : MonoBehaviour 
{
	[SerializeField] Renderer visual;

	void Start () 
	{
		StartCoroutine("MainMethod");
	}

	IEnumerator MainMethod()
	{
		while(true)
		{
			visual.transform.localPosition = 
				Vector3.up * Mathf.Sin(Time.time * 2.0f) * 0.01f;
			visual.transform.localRotation = 
				Quaternion.AngleAxis(9.0f + Mathf.Cos(Time.time * 2.0f) * 1.00f, Vector3.forward);
			yield return new WaitForSeconds(0.1f);
		}
	}
}
