using UnityEngine;

// Scene: set holder (the menu's items); needs a FadeOuter curtain for the tutorials.
/// <summary>
/// Main menu of the board game; it names the battle's skin, the tutorials set the shared game
/// state and load the main game after a fade, the other buttons leave once the menu closes.
/// The first choice is the only one taken.
/// </summary>
public class Tz3MainMenu : MonoBehaviour 
{
	[SerializeField] private MenuHolder holder;
	bool ignore = false;
	// Use this for initialization
	void Start () 
	{
		Tz3MainSystem.skinName="BackWalker";
		holder.Open();
	}
	void Units()
	{
		Leave("UnitSelect");
	}
	void Theater()
	{
		Leave("TheaterSelect");
	}
	void Leave(string go)
	{
		if(ignore)return;
		ignore=true;
		holder.Close();
		StartCoroutine(Tz3Utility.LateGo(go));
	}
	void Tutorial1()
	{
		Tutorial(1);
	}
	void Tutorial2()
	{
		Tutorial(2);
	}
	void Tutorial(int num)
	{
		if(ignore)return;
		ignore=true;
		Tz3MainSystem.isTutorial=true;
		Tz3MainSystem.tutorialNum=num;
		FadeOuter.Demand();
		Tz3HelpMessage.Clear();
		Invoke("LateGame",1.5f);
	}
	void LateGame()
	{
		Application.LoadLevel("MainGame");
	}
}
