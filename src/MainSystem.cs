/*
 * Sets a 1024 by 640 windowed resolution and forwards Run names to methia. It returns to TopMenu
 * on Escape and starts a frame capture on R.
 */
using UnityEngine;
using System.Collections;

public class MainSystem : MonoBehaviour {

	[SerializeField]
	SuzuranBeta suzuran;
	
	[SerializeField]
	Methia methia;
	
	[SerializeField]
	SimpleCapture machine;
	
	
	void Awake()
	{
		Screen.SetResolution(1024, 640,false);
	}
	
	public void Run(string kore)
	{
		methia.Run(kore);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel("TopMenu");
		}
		if (Input.GetKeyDown(KeyCode.R))
		{
			StartCoroutine(Records());
		}
	}
	
	
	IEnumerator Records()
	{
		yield return new WaitForSeconds(1f);
		// After a one-second wait, runs 720 frames, logging each 60th and saving every third as
		// Record/test0000.png through test0717.png, 240 files.
		for (var i = 0; i < 12 * 60 * 1; i++)
		{
			if (i % 60 == 0)
			{
				Debug.Log(i / 60);
			}
			if (i % 3 == 0)
			{
				Application.CaptureScreenshot("Record/test" + i.ToString("D4")+".png");
			}
			yield return null;
		}
		
	}
}
