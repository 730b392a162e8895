/*
 * Clickable unit icon that passes clicks to its manager and animates its material's _Phase. Start
 * raises it through 0, 0.25, 0.5 and 0.75 to 1 at 0.0625 s steps, and Close lowers it from 0.75 to
 * 0.
 */
using UnityEngine;
using System.Collections;

public class Tz3UnitSelector : MonoBehaviour 
{
	[SerializeField] private Renderer myRenderer;
	[SerializeField] private Tz3UnitSelectManager myManager;
	public void Close()
	{
		StartCoroutine(CloseCor());
	}
	IEnumerator CloseCor()
	{
		for(var count = 0; count < 4;count++)
		{
			myRenderer.material.SetFloat("_Phase",0.75f-count/4.0f);
			yield return new WaitForSeconds(0.0625f);
		}
		myRenderer.material.SetFloat("_Phase",0.0f);
	}
	IEnumerator Start () 
	{
		for(var count = 0; count < 4;count++)
		{
			myRenderer.material.SetFloat("_Phase",count/4.0f);
			yield return new WaitForSeconds(0.0625f);
		}
		myRenderer.material.SetFloat("_Phase",1.0f);
	}
	
	void OnMouseDown () 
	{
		myManager.Select(this);	
	}
	
}
