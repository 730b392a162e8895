using UnityEngine;

/// <summary>
/// Adds nothing to Bullet; it exists as its own component type.
/// </summary>
public class OzoCrash : Bullet {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
