/*
 * Swaps the monitor texture at once. It then ramps _Noising from 1 toward 0.5 over 0.5 s before
 * settling at 0.05.
 */
using System.Collections;
using UnityEngine;

namespace Theater{
	public class Monitor : MonoBehaviour {
		[SerializeField] MeshRenderer myRenderer;

		public void ChangeTex(Texture2D kore) {
			StartCoroutine(ChangeTexCor(kore));
		}

		IEnumerator ChangeTexCor(Texture2D kore) {
			myRenderer.material.SetTexture("_MainTex", kore);
			float phase = 0;
			while (phase < 0.5f) {
				myRenderer.material.SetFloat("_Noising", 1.0f - phase);
				yield return null;
				phase += Time.deltaTime;
			}
			myRenderer.material.SetFloat("_Noising", 0.05f);
		}
	}
}
