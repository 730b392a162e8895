/*
 * Shows one random letter that spirals outward for two seconds and then destroys its own object.
 * Start launches a single coroutine. It picks spin speed, tilt, spread, start angle, letter and a
 * purple-range colour once. It then sets colour, scale, rotation and position every 0.075 s from
 * the elapsed ratio.
 */
using UnityEngine;
using System.Collections;

public class TalkusSpell : MonoBehaviour
{
	[SerializeField]
	TextMesh myText;

	void Start ()
	{
		StartCoroutine(MyLife());
	}

	IEnumerator MyLife ()
	{
		float speed = -Random.Range(60f, 240f);
		float tilt = Random.Range(0f, 360f);

		float spread = Random.Range(0f, 0.6f);
		// Squaring twice and doubling gives spread = s^4 * 2, so the largest draw of 0.6 becomes
		// 0.2592, and most values land near zero.
		spread *= spread;
		spread *= spread * 2f;

		float fKaku = Random.Range(0, 360);

		string letters = "abcdefghijklmnopqrstuvyxyz";
		Color nColor = Color.Lerp(new Color(0.8f, 0.4f, 0.9f), new Color(0.4f, 0.1f, 0.5f), Random.Range(0f, 1f));
		nColor = Color.Lerp(Color.black, nColor, Random.Range(0.2f, 1f));
		string letter = letters.Substring(Random.Range(0, 26), 1);
		myText.text = letter;

		float born = Time.time;
		while (born + 2f > Time.time) {
			float ratio = (Time.time - born) / 2f;
			// The colour starts red and reaches nColor by ratio 0.5. Alpha stays at 1 until ratio
			// 5/6 and then fades to 0 at ratio 1.
			myText.color = Color.Lerp(Color.red, new Color(nColor.r, nColor.g, nColor.b, Mathf.Clamp01((1f - ratio) * 6f)), Mathf.Clamp01(ratio * 2f));
			transform.localScale = (Vector3.one * 0.065f) * Mathf.Clamp01(ratio * 1.5f);
			transform.localEulerAngles = Vector3.forward * (tilt + fKaku - ratio * ratio * speed);
			// Because speed is negative, the angle grows with ratio squared while the radius grows
			// linearly to 0.4 + spread. The result drifts toward the lower left by 0.3 per unit of
			// ratio.
			transform.localPosition = Quaternion.AngleAxis(fKaku - ratio * ratio * speed, Vector3.forward) * Vector3.up * ratio * (0.4f + spread) + new Vector3(-0.3f, -0.3f) * ratio;
			yield return new WaitForSeconds(0.075f);
		}
		Destroy(gameObject);
	}
}
