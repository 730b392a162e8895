using UnityEngine;

// Scene: set items (the menu's objects; hidden until Open).
public class MenuHolder : MonoBehaviour
{
	[SerializeField] GameObject[] items;
	void Awake()
	{
		Close();
	}
	public void Open()
	{
		foreach(var item in items) item.SetActive(true);
	}
	public void Close()
	{
		foreach(var item in items) item.SetActive(false);
	}
}
