/*
 * Draws a two-layer life bar. r1 eases toward the value from DemandValue at about 5 per second. r2
 * keeps its value while calls keep arriving within 1.25 s of each other, so it shows the total
 * loss since the first of them. The bar is visible during that window, or always when idleOn is
 * set.
 */
using UnityEngine;

public class Tz3EnemyLifebar:MonoBehaviour
{
	[SerializeField]
	bool idleOn;
	[SerializeField]
	Renderer myRenderer;

	float wait;

	public void DemandValue (float a)
	{
		
		to = a;
		if (Time.time >= wait) {
			r2 = r1;
		}
		wait = Time.time + 1.25f;
	}

	[SerializeField]
	float r1 = 1f;
	[SerializeField]
	float r2 = 1;
	[SerializeField]
	float to = 1f;

	void Awake ()
	{
		myRenderer.sortingOrder = 2;
		myRenderer.enabled = false;
	}

	void Update ()
	{
		r1 = Mathf.Lerp(r1, to, Time.deltaTime * 5f);
		myRenderer.material.SetFloat("_Ratio1", r1);
		myRenderer.material.SetFloat("_Ratio2", r2);
		myRenderer.enabled = idleOn || Time.time < wait;
	}
}
