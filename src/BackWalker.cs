/*
 * Drives a background's motion from gameplay events. A coroutine ticks every 0.025 s. On each tick
 * it may turn the center toward a new random rotation, and it smooths the speed f toward a target
 * built from combo and a decaying accel. It then advances a stepped phase that is sent to the
 * material. Update maps f to the air sound's pitch and volume and to a shake of the renderer.
 */
using System.Collections;
using UnityEngine;

public class BackWalker : MonoBehaviour
{
	[SerializeField]
	AudioSource air;
	[SerializeField]
	Transform center;

	float phase;
	Quaternion neQ;
	Quaternion noQ;

	IIR1d toSpeed = new IIR1d (0f);
	float combo;
	float accel;
	[SerializeField]
	Renderer renderer;
	bool comboEnded;

	int cCount;
	public void ComboEnd ()
	{
		comboEnded = true;
	}

	public float Combo {
		set {
			combo = value;
			// Counts every combo assignment; Start uses these counts in blocks of 40 to trigger a
			// new turn.
			cCount++;
			comboEnded = false;
		}
	}

	float next;

	int rootcount;

	public void Accel (float level)
	{
		// Each call adds at least 2, and level 5 adds 6. Start then decays accel by 1% and 0.0125
		// per tick, never below 0.
		accel += 2f + level * 0.8f;
	}

	float quake;

	void Update ()
	{
		// At f 37.5, volume reaches 1 and pitch reaches 0.5; pitch is 1 at f 75.
		air.pitch = f / 75f;
		air.volume = f / 37.5f;
		renderer.transform.localPosition = Random.insideUnitSphere * quake * 0.25f;
	}

	IEnumerator Start ()
	{
		noQ = center.localRotation;
		while (true) {
			if (cCount > 40) {
				noQ = center.transform.localRotation;
				rootcount++;
				// Odd turns are small tilts, one eighth of the way from identity to a random
				// rotation. Even turns go to a fully random rotation.
				if (rootcount % 2 == 1) {
					neQ = Quaternion.Slerp (Quaternion.identity, Random.rotation, 0.125f);
				} else {
					neQ = Random.rotation;
				}
				turnRatio = 0;
				cCount -= 40;
			}
			turnRatio = Mathf.Clamp01 (turnRatio + 0.025f);
			// turnRatio rises 0.025 per tick, so a turn takes 40 ticks (about 1 s). The cosine
			// eases it in and out.
			center.localRotation = Quaternion.Slerp (noQ, neQ, Mathf.Cos (turnRatio * Mathf.PI) * -0.5f + 0.5f);
			
			toSpeed.SetHz (0.05f);
			accel = Mathf.Max (accel * 0.99f - 0.0125f, 0f);
			if (comboEnded) {
				combo = Mathf.Max (combo - 1f, 0f);
			}
			// Speed never drops below 1. For example, combo 10 with accel 0 gives 6.
			float calcSpeed = combo / 2f + 1f + accel;

			calcSpeed = Mathf.Max (1f, calcSpeed);
			f = Mathf.Lerp (f, calcSpeed, 0.05f);

			phase += f * 0.025f;
			// next advances in 0.05 steps until it passes phase, so the shader sees a stepped
			// value.
			while (next < phase) {
				next += 0.05f;
			}

			// Shake is 0 up to f 5 and caps at 0.5 from f 17.5.
			quake = Mathf.Clamp (f / 25f - 0.2f, 0, 0.5f);
			renderer.material.SetFloat ("_Phase", next);

			yield return new WaitForSeconds (0.025f);
		}
	}
	float turnRatio;
	[SerializeField]
	private float f;
}
