/*
 * Stage menu where Normal, Hard and Ultra each set the static game settings, fade out and load
 * MainGame 1.5 s later. Escape returns to UnitSelect at once.
 */
using UnityEngine;

public class Tz3StageSelect : MonoBehaviour 
{
	[SerializeField] private MenuHolder holder;
	[SerializeField] private TextAsset normal;
	[SerializeField] private TextAsset hard;
	/// <summary>
	/// Set by the first choice so repeated clicks during the fade do nothing; no shown code clears
	/// it, since the scene is then replaced.
	/// </summary>
	bool ignore = false;
	// Use this for initialization
	void Start () 
	{
		holder.Open();
	}
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Sound2.PlaySE("text++");
			Application.LoadLevel("UnitSelect");
		}
	}
	void Back()
	{
		holder.Close();
		StartCoroutine(Tz3Utility.LateGo("UnitSelect"));
	}
	void Normal()
	{
		if(ignore)return;
		ignore=true;
		Tz3MainSystem.isTutorial=false;
		Tz3MainSystem.json=normal;
		FadeOuter.Demand();
		Tz3Utility.ultra = false;
		Tz3Utility.missionName="Proto-Normal";
		Tz3HelpMessage.Clear();
		Invoke("LateGame",1.5f);
	}
	void Hard()
	{
		if(ignore)return;
		ignore=true;
		Tz3MainSystem.isTutorial=false;
		Tz3MainSystem.json=hard;
		FadeOuter.Demand();
		Tz3Utility.missionName="Proto-Hard";
		Tz3HelpMessage.Clear();
		Tz3Utility.ultra = false;
		Invoke("LateGame",1.5f);
	}
	void Ultra()
	{
		if(ignore)return;
		ignore=true;
		Tz3MainSystem.isTutorial=false;
		// Ultra reuses the hard stage data; only the ultra flag and mission name differ from Hard.
		Tz3MainSystem.json=hard;
		FadeOuter.Demand();
		Tz3Utility.ultra = true;
		Tz3Utility.missionName="Proto-Ultra";
		Tz3HelpMessage.Clear();
		Invoke("LateGame",1.5f);
	}
	void LateGame()
	{
		Application.LoadLevel("MainGame");
	}
}
