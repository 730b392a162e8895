/*
 * Drives two material values on a loop. BlinkMethod writes a random _Faced every 0.1 s, and writes
 * _FRotate as tor passed through iir plus a sine sway of ±3 with a 2 s period. MainMethod cycles
 * tor in about 9 s: 0 for 5 s, -24 for 1 s, a ramp from 0 to 360 over about 1 s, 360 for 2 s, then
 * 0 with iir.Hack(0).
 */
using UnityEngine;
using System.Collections;

public class ZunuAnime : MonoBehaviour
{
	[SerializeField]
	MeshRenderer myRenderer;

	float tor;

	IIR1d iir = new IIR1d(1f);

	void Start ()
	{
		StartCoroutine("MainMethod");
		StartCoroutine("BlinkMethod");
	}

	IEnumerator BlinkMethod ()
	{
		iir.SetHz(0.1f);
		while (true) {
			myRenderer.material.SetFloat("_Faced", Random.Range(0.7f, 1.3f));
			float filtered = iir.Put(tor);
			myRenderer.material.SetFloat("_FRotate", filtered + Mathf.Sin(Time.time * Mathf.PI) * 3);
			yield return new WaitForSeconds(0.1f);
		}
	}

	IEnumerator MainMethod ()
	{
		tor = 0f;
		while (true) {
			yield return new WaitForSeconds(5f);
			tor = -24f;
			yield return new WaitForSeconds(1f);
			float ratio = 0f;
			while (ratio < 1f) {
				tor = ratio * 360f;
				yield return null;
				ratio += Time.deltaTime;
			}
			tor = 360f;
			yield return new WaitForSeconds(2f);
			tor = 0f;
			iir.Hack(0f);
		}
	}
}
