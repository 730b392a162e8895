using UnityEngine;

// Scene: on the help line's object (a TextMesh); nothing to set.
/// <summary>
/// The menu's help line. Clear is called on the way out of a scene, so a scene without one is
/// left alone.
/// </summary>
public class Tz3HelpMessage : MonoBehaviour
{
	static Tz3HelpMessage self;
	void Awake()
	{
		self = this;
	}
	public static void Clear()
	{
		if(self == null) return;
		self.GetComponent<TextMesh>().text = "";
	}
}
