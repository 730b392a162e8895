/*
 * Tumbles the object without end: every 0.075 seconds it turns up to 4.5 degrees per axis, and
 * each axis follows its own cosine rate.
 */
using System.Collections;
using UnityEngine;

public class OtherTooth : MonoBehaviour
{
	private void Start()
	{
		StartCoroutine(MainMethod());
	}

	private IEnumerator MainMethod()
	{
		while (true)
		{
			transform.Rotate(60f * new Vector3(Mathf.Cos(Time.time), Mathf.Cos(1.5f * Time.time), Mathf.Cos(2f * Time.time)) * 0.075f);
			yield return new WaitForSeconds(0.075f);
		}
	}
}
