/*
 * Exposes static calls for camera shake and a curtain colour fade, routed through the instance
 * stored in Awake, so both need Awake to have run. Quake keeps the strongest request. Update
 * decays it by one unit per second and jitters the camera within that radius at z -7.8.
 */
using UnityEngine;
using System.Collections;

public class Tz3CameraWork : MonoBehaviour
{
	static Tz3CameraWork self;

	
	float quake;
	[SerializeField]
	Renderer curtain;
	void Awake ()
	{
		self = this;
	}

	IEnumerator FaderCor (Color col, float time)
	{
		Color to = col;
		to.a = 0f;
		float ratio = 0f;
		while (ratio < 1f) {
			curtain.material.SetColor("_Color", Color.Lerp(col, to, ratio));
			yield return null;
			ratio += Time.deltaTime / time;
		}
		curtain.material.SetColor("_Color", to);
	}

	public static void Fader (Color col, float time)
	{
		self.StartCoroutine(self.FaderCor(col, time));
	}

	public static void Quake (float f)
	{
		self.quake = Mathf.Max(f, self.quake);
	}

	void Update ()
	{
		quake = Mathf.Max(0f, quake - Time.deltaTime);
		Vector2 shake = quake * Random.insideUnitCircle;
		transform.position = new Vector3(shake.x, shake.y, -7.8f);
	}
}
