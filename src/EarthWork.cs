using UnityEngine;

/// <summary>
/// Ground surface; it calls EarthWork on any Lives it touches, on contact and each frame of contact
/// after.
/// </summary>
public class EarthWork : MonoBehaviour
{
	void OnCollisionStay(Collision kore)
	{
		var ple = kore.gameObject.GetComponent<Lives>();
		
		if (ple == null)
		{
			return;
		}
		ple.EarthWork();
	}
	
	void OnCollisionEnter(Collision kore)
	{
		var ple = kore.gameObject.GetComponent<Lives>();
		if (ple == null)
		{
			return;
		}
		ple.EarthWork();
	}
}
