using UnityEngine;
using System.Collections;

// Scene: on the curtain object (a Renderer, beside FadeInner where the scene opens with one); nothing to set.
/// <summary>
/// Closes the curtain over one second, well within the 1.5 s its callers wait before leaving.
/// </summary>
public class FadeOuter : MonoBehaviour
{
	static FadeOuter self;
	void Awake()
	{
		self = this;
	}
	public static void Demand()
	{
		self.StartCoroutine(self.FadeCor());
	}
	IEnumerator FadeCor()
	{
		var curtain = GetComponent<Renderer>();
		curtain.enabled = true;
		for(var ratio = 0f; ratio < 1f; ratio += Time.deltaTime)
		{
			curtain.material.SetFloat("_Phase", ratio);
			yield return null;
		}
		curtain.material.SetFloat("_Phase", 1f);
	}
}
