/*
 * Plays a scripted scene from the static json asset, which must be assigned before this scene
 * starts, then returns to TheaterSelect.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class NewTheaterSystem : MonoBehaviour 
{	
	public static TextAsset json; 
	Dictionary<string,Actor>actors = new Dictionary<string, Actor>();
	void Start () 
	{
		Tz3Utility.demandCurtain = true;
		StartCoroutine("MainMethod");
	}
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape)){Application.LoadLevel("TheaterSelect");}
	}
	IEnumerator MainMethod()
	{
		bool firstWait = true;
		JsonData j = JsonMapper.ToObject(NewTheaterSystem.json.text);
		for (var i = 0; i < j["theater"].Count; i++) 
		{
			var com = j["theater"][i]; 
			// Leading actor commands run before the single fade-in and two-second pause, which
			// happens at the first other command.
			if(firstWait && com["command"].ToString()!="actor")
			{FadeInner.Demand(0.0f);yield return new WaitForSeconds(2.0f);firstWait=false;}
			switch(com["command"].ToString())
			{
			case "actor":
				var actor = (Instantiate(Resources.Load("Actors/"+com["name"].ToString())) as GameObject).GetComponent<Actor>();	
				// Dictionary.Add throws on a repeated actor name.
				actors.Add(com["name"].ToString(),actor);	
				// The x value is in thousandths, so 2500 places the actor 2.5 units right; a
				// positive x also sets rightMode.
				actor.transform.position=Vector3.right * (int)com["pos"]["x"]/1000.0f;
				actor.transform.localScale = Vector3.one;
				if((bool)com["dir"])actor.transform.localScale = new Vector3(-1,1,1);
				actor.rightMode = ((int)com["pos"]["x"] > 0);
				break;
			case "talk":
				actors[com["name"].ToString()].Talk(com["text"].ToString());
				// Yields before checking, so the click must come in a later frame than the one the
				// line appeared in.
				do{yield return null;}
				while(!Input.GetMouseButtonDown(0));
				Sound2.PlaySE("text++",true);
				break;
			}	
		}
		FadeOuter.Demand();
		yield return new WaitForSeconds(2.0f);
		Application.LoadLevel("TheaterSelect");
	}
}
