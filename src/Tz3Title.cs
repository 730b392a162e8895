/*
 * Title sequence: fades the mesh in by raising _Phase from 0.125 to 1 over eight 0.25 s steps and
 * opens the menu. It then waits for a click, lowers _Phase back to 0 in five steps and loads
 * MainMenu.
 */
using UnityEngine;
using System.Collections;

public class Tz3Title : MonoBehaviour 
{
	[SerializeField] private MeshRenderer mm;
	[SerializeField] private MenuHolder holder;
	// Use this for initialization
	IEnumerator Start () 
	{
		Screen.SetResolution(960,540,false);
		for(var i = 1;i<=8;i++)
		{
			mm.material.SetFloat("_Phase",i/8.0f);
			yield return new WaitForSeconds(0.25f);
		}
		holder.Open();
		yield return new WaitForSeconds(0.25f);
		while(true)
		{
			if(Input.GetMouseButtonDown(0))
			{
				Sound2.PlaySE("text++");
				holder.Close();
				for(var i = 0; i <= 4;i++)
				{
					mm.material.SetFloat("_Phase",1.0f-i/4.0f);
					yield return new WaitForSeconds(0.125f);
				}
				yield return new WaitForSeconds(0.25f);
				Application.LoadLevel("MainMenu");				
			}
			yield return null;
		}
	}
}
