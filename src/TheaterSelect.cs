using UnityEngine;

// Scene: set holder (the menu's items) and script (the theater script its Play button plays); needs a FadeOuter curtain.
/// <summary>
/// Theater menu; Play hands the script to NewTheaterSystem and loads its scene after a fade.
/// </summary>
public class TheaterSelect : MonoBehaviour 
{
	[SerializeField] private MenuHolder holder;
	[SerializeField] private TextAsset script;
	bool ignore = false;
	void Start () 
	{
		holder.Open();
	}
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Sound2.PlaySE("text++");
			Application.LoadLevel("MainMenu");
		}
	}
	void Play()
	{
		if(ignore)return;
		ignore=true;
		NewTheaterSystem.json=script;
		FadeOuter.Demand();
		Invoke("LateTheater",1.5f);
	}
	void LateTheater()
	{
		Application.LoadLevel("NewTheaterSystem");
	}
}
