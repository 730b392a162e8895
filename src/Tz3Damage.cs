/*
 * Shows a floating damage number. SetTexts writes the value into the main TextMesh and copies it
 * into each sub TextMesh. Update drifts the object down 0.5 units per second, while Start runs the
 * timed appearance and then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class Tz3Damage : MonoBehaviour
{
	[SerializeField]
	TextMesh textMesh;
	[SerializeField]
	TextMesh[] subTtextMesh;

	void ApplySubAlpha ()
	{
		// The sub texts are always black, and only their alpha follows the main text.
		for (int i = 0; i < subTtextMesh.Length; i++)
			subTtextMesh[i].color = new Color(0f, 0f, 0f, textMesh.color.a);
	}

	public void SetTexts (int num)
	{
		textMesh.text = num.ToString();
		for (int i = 0; i < subTtextMesh.Length; i++)
			subTtextMesh[i].text = textMesh.text;
	}

	void Update ()
	{
		Vector3 pos = transform.localPosition;
		pos.y -= Time.deltaTime * 0.5f;
		transform.localPosition = pos;
	}

	/// <summary>
	/// Three phases: 0.125 s pop-in (scale 4x to 1x with an ease-in alpha), a 0.25 s hold, then a
	/// 0.25 s fade. flicker toggles the blue channel every frame.
	/// </summary>
	IEnumerator Start ()
	{
		GetComponent<MeshRenderer>().sortingOrder = 1;
		bool flicker = false;
		Vector3 eScale = transform.localScale;
		float ratio = 0f;
		while (ratio < 1f) {
			flicker = !flicker;
			// At ratio 0.5 the alpha is 1 - 0.25 = 0.75 and the scale is 2.5 times the starting
			// scale.
			textMesh.color = new Color(1f, 1f, flicker ? 1f : 0.75f, 1f - (1 - ratio) * (1 - ratio));
			ApplySubAlpha();
			transform.localScale = eScale * (4 - ratio * 3);
			yield return null;
			ratio += Time.deltaTime / 0.125f;
		}
		transform.localScale = eScale;
		ratio = 0f;
		while (ratio < 1f) {
			flicker = !flicker;
			// The hold phase skips ApplySubAlpha, so the sub texts keep the last alpha set during
			// the pop-in.
			textMesh.color = new Color(1f, 1f, flicker ? 1f : 0.75f, 1f);
			yield return null;
			ratio += Time.deltaTime / 0.25f;
		}
		ratio = 0f;
		while (ratio < 1f) {
			flicker = !flicker;
			// Alpha falls linearly from 1 to 0 over the fade, and ApplySubAlpha makes the sub
			// texts fade with it.
			textMesh.color = new Color(1f, 1f, flicker ? 1f : 0.75f, 1f - ratio);
			ApplySubAlpha();
			yield return null;
			ratio += Time.deltaTime / 0.25f;
		}
		Destroy(gameObject);
	}
}
