/*
 * Runs two looping coroutines on an Actor's visual. BlinkMethod steps _Eye through 0.5, 0.354, 0
 * and 0.354 at 0.075 s, then rests at 0.5 for 0.5 to 4 s. MainMethod bobs the visual by ±0.02 on a
 * sine wave, updated every 0.1 s.
 */
using UnityEngine;
using System.Collections;

public class nISq : Actor
{
	[SerializeField]
	new Renderer visual;

	void Start ()
	{
		StartCoroutine("BlinkMethod");
		StartCoroutine("MainMethod");
	}

	IEnumerator BlinkMethod ()
	{
		while (true) {
			float ratio = 0f;
			while (ratio < 1f) {
				visual.material.SetFloat("_Eye", 0.5f * Mathf.Abs(Mathf.Cos(ratio * Mathf.PI)));
				yield return new WaitForSeconds(0.075f);
				ratio += 0.25f;
			}
			visual.material.SetFloat("_Eye", 0.5f);
			yield return new WaitForSeconds(Random.Range(0.5f, 4f));
		}
	}

	IEnumerator MainMethod ()
	{
		while (true) {
			visual.transform.localPosition = Vector3.up * Mathf.Sin(Time.time * 2f) * 0.02f;
			yield return new WaitForSeconds(0.1f);
		}
	}


}
