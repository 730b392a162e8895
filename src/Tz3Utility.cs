/*
 * Static state and helpers shared across scenes; LateGo must be run through StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public struct RezPhase
{
	public int firstSeq;
	public int secondSeq;
	public string firstStr;
	public string secondStr;
	public string changeStr;
	public bool autoPhase;	
}
public struct RezSE
{
	public string tag;
	public string file;
}
public static class Tz3Utility 
{
	public static IEnumerator LateGo(string go,float wait=0.5f)
	{
		Tz3HelpMessage.Clear();
		yield return new WaitForSeconds(wait);
		Application.LoadLevel(go);
	}
	public static string missionName;
	public static bool ultra = false;
	public static bool demandCurtain = false;
	public static float Shake
	{
		get
		{
			// Nested ranges bias the result toward 1: a first draw of 0.15 limits the offset to
			// 0.15, negated half the time, within 0.8 to 1.2.
			var offset = Random.Range(0.0f,0.20f);
			if(offset!=0)
				offset=Random.Range(0.0f,offset);
			if(Random.Range(0,2)==0)
				offset*=-1.0f;
			return 1.0f+offset;
		}
	}
}
