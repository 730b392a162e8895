/*
 * Drives the renderer material's _Phase from 1 down to 0 over about 0.3 s, then destroys the
 * object.
 */
using UnityEngine;

using System.Collections;

public class Tz3AttackEffect : MonoBehaviour
{
	[SerializeField]
	Renderer myRenderer;


	IEnumerator Start ()
	{
		float ratio = 0f;
		while (ratio < 1f) {
			myRenderer.material.SetFloat("_Phase", 1f - ratio);
			yield return null;
			ratio += Time.deltaTime / 0.3f;
		}
		Destroy(gameObject);
	}
}
