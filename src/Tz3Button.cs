using UnityEngine;

// Scene: set target (the object holding the handler) and message (the handler's name); needs a Renderer.
/// <summary>
/// A clickable menu item that sends its handler name to its target. Disabled, it is dimmed
/// (_Dim 1) and clicks do nothing.
/// </summary>
public class Tz3Button : MonoBehaviour
{
	[SerializeField] GameObject target;
	[SerializeField] string message;
	bool on = true;
	public bool Enabled
	{
		set
		{
			on = value;
			GetComponent<Renderer>().material.SetFloat("_Dim", on ? 0f : 1f);
		}
	}
	void OnMouseDown()
	{
		if(!on) return;
		target.SendMessage(message);
	}
}
