/*
 * Sways a set of transforms. AnimeMethod computes three target angles every frame from the same
 * two-second sine wave. MainMethod eases three transforms toward those angles every 0.1 seconds.
 */
using System.Collections;
using UnityEngine;

public class TRE : Actor
{
	private void Start()
	{
		StartCoroutine("AnimeMethod");
		StartCoroutine("MainMethod");
	}

	private IEnumerator AnimeMethod()
	{
		while (true)
		{
			// The amplitudes are 10, 15 and 20 degrees; the first two are opposite in sign to the
			// third.
			eulerMaster = Mathf.Sin(Time.time * Mathf.PI) * -10f;
			eulerSita = Mathf.Sin(Time.time * Mathf.PI) * -15f;
			eulerUe = Mathf.Sin(Time.time * Mathf.PI) * 20f;
			yield return null;
		}
	}

	private IEnumerator MainMethod()
	{
		yield return new WaitForSeconds(0.1f);
		while (true)
		{
			masRot2.localEulerAngles = Vector3.forward * 6f;
			// Each step covers 10% of the remaining rotation. masterRot also slides sideways by up
			// to 0.02 with eulerMaster while it stays at y -0.45.
			masterRot.localRotation = Quaternion.Lerp(masterRot.localRotation, Quaternion.AngleAxis(eulerMaster, Vector3.forward), 0.1f);
			masterRot.localPosition = new Vector3(eulerMaster * 0.002f, -0.45f, 0f);
			sitaago.localRotation = Quaternion.Lerp(sitaago.localRotation, Quaternion.AngleAxis(eulerSita, Vector3.forward), 0.1f);
			uwaago.localRotation = Quaternion.Lerp(uwaago.localRotation, Quaternion.AngleAxis(eulerUe, Vector3.forward), 0.1f);
			yield return new WaitForSeconds(0.1f);
		}
	}

	[SerializeField]
	private MeshRenderer myRenderer;

	[SerializeField]
	private Transform masterRot;

	[SerializeField]
	private Transform sitaago;

	[SerializeField]
	private Transform uwaago;

	[SerializeField]
	private Transform masRot2;

	private float eulerMaster;

	private float eulerSita;

	private float eulerUe;
}
