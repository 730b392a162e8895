/*
 * Tells any Lives that collides with this object, on contact and on every physics step while
 * touching, that it is grounded.
 */
using UnityEngine;

public class EarthWork : MonoBehaviour
{
	void OnCollisionStay(Collision kore)
	{
		var lives = kore.gameObject.GetComponent<Lives>();
		
		if (lives == null)
		{
			return;
		}
		lives.EarthWork();
	}
	
	void OnCollisionEnter(Collision kore)
	{
		var lives = kore.gameObject.GetComponent<Lives>();
		if (lives == null)
		{
			return;
		}
		lives.EarthWork();
	}
}
