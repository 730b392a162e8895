using UnityEngine;

// Scene: set icons (the scene's Tz3UnitSelectors).
public class Tz3IconManager : MonoBehaviour
{
	[SerializeField] Tz3UnitSelector[] icons;
	public void Close()
	{
		foreach(var item in icons) item.Close();
	}
}
