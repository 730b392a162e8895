/*
 * Runs two loops. One sets the material's _Clock to three times the game time every 0.15 seconds.
 * The other adds nine active clones of talkusSpell at spMother's origin every 0.075 seconds, about
 * 120 per second.
 */
using System.Collections;
using UnityEngine;

public class TalkusMethod : MonoBehaviour
{
	private void Start()
	{
		StartCoroutine("MainMethod");
		StartCoroutine("TMethod");
	}

	private IEnumerator TMethod()
	{
		while (true)
		{
			myRenderer.material.SetFloat("_Clock", Time.time * 3f);
			yield return new WaitForSeconds(0.15f);
		}
	}

	private IEnumerator MainMethod()
	{
		while (true)
		{
			for (int i = 0; i < 9; i++)
			{
				GameObject spell = Instantiate(talkusSpell);
				spell.transform.SetParent(spMother);
				spell.SetActive(true);
				spell.transform.localPosition = Vector3.zero;
			}
			yield return new WaitForSeconds(0.075f);
		}
	}

	[SerializeField]
	private GameObject talkusSpell;

	[SerializeField]
	private Transform spMother;

	[SerializeField]
	private MeshRenderer myRenderer;
}
