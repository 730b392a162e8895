using UnityEngine;
using System.Collections;

// Scene: on the curtain object (a Renderer, beside FadeOuter); nothing to set.
/// <summary>
/// Opens the curtain: closed from Awake, it fades out over one second once Demand's wait is over.
/// Demand only leaves a request, so one made in another object's Awake still counts.
/// </summary>
public class FadeInner : MonoBehaviour
{
	static bool demand;
	static float delay;
	Renderer curtain;
	void Awake()
	{
		curtain = GetComponent<Renderer>();
		curtain.enabled = true;
		curtain.material.SetFloat("_Phase", 1f);
	}
	public static void Demand(float wait = 0f)
	{
		demand = true;
		delay = wait;
	}
	void Update()
	{
		if(!demand) return;
		demand = false;
		StartCoroutine(FadeCor(delay));
	}
	IEnumerator FadeCor(float wait)
	{
		yield return new WaitForSeconds(wait);
		for(var ratio = 0f; ratio < 1f; ratio += Time.deltaTime)
		{
			curtain.material.SetFloat("_Phase", 1f - ratio);
			yield return null;
		}
		curtain.material.SetFloat("_Phase", 0f);
		curtain.enabled = false;
	}
}
