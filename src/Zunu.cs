/*
 * Moves a PlayerLives subclass each frame. EachWork sets the velocity v from key input and the
 * current mode, then calls MyMethod. In the air, gravity is 18 per second squared, one double jump
 * is refilled on landing, and a double-tap down slams downward. On the ground the mode shapes
 * horizontal speed. Setting NewMode resets ticks, which times STEP, DASHSTEP and A_DASH.
 */
using UnityEngine;

public class Zunu : PlayerLives
{
	[SerializeField]
	MODE mode = MODE.NORMAL;
	float ticks;
	bool dJump;

	/// <summary>
	/// Assigning even the current mode restarts ticks.
	/// </summary>
	MODE NewMode {
		set {
			mode = value;
			ticks = 0;
		}
	}

	void CheckJump ()
	{
		if (Up(KeyKind.Once)) {
			// Holding down while jumping launches at 9 instead of 7.5.
			if (Down(KeyKind.Past)) {
				v.y = 9f;
			} else {
				v.y = 7.5f;
			}
			NewMode = MODE.NORMAL;
			ground = false;
		}
	}

	protected override void EachWork ()
	{
		ticks += Time.deltaTime;

		if (!ground) {
			v.y -= Time.deltaTime * 18f;
			// The double jump sets at least 1.75 speed in the held direction, or zero speed with
			// no direction held. Below 2, the mode returns to NORMAL.
			if (dJump && Up(KeyKind.Once)) {
				dJump = false;
				v.y = 7.5f;
				if (Left(KeyKind.Normal)) {
					v.x = Mathf.Min(v.x, -1.75f);
				} else if (Right(KeyKind.Normal)) {
					v.x = Mathf.Max(v.x, 1.75f);
				} else {
					v.x = 0f;
				}
				if (Mathf.Abs(v.x) < 2f)
					NewMode = MODE.NORMAL;
			}
			// A double-tap down forces a fall at 10 and uses up the double jump.
			if (Down(KeyKind.Double)) {
				v.y = -10f;
				dJump = false;
			}
		} else {
			dJump = true;
			switch (mode) {
				case MODE.STEP:
					v.y -= Time.deltaTime * 15f;
					// Speed falls linearly from 6 at ticks 0 to 3 at 0.2 and 0 at 0.4, when the
					// mode returns to NORMAL. dir true means left.
					v.x = (dir ? -1 : 1) * (4f - ticks * 10f) * 1.5f;
					if (ticks > 0.4f) {
						NewMode = MODE.NORMAL;
					}
					if (ticks > 0.1f) {
						CheckJump();
					}
					break;

				case MODE.DASHSTEP:
					v.y -= Time.deltaTime * 15f;
					// Starts at 7.875 and reaches 0 at ticks 0.45. A jump is allowed only after
					// 0.2.
					v.x = (dir ? -1 : 1) * (4.5f - ticks * 10f) * 1.75f;
					if (ticks > 0.45f) {
						NewMode = MODE.NORMAL;
					}
					if (ticks > 0.2f) {
						CheckJump();
					}
					break;
			
				case MODE.A_DASH:
					if (ticks > 0.2f) {
						NewMode = MODE.NORMAL;
					}
					// Damps speed toward 0 for 0.2 s after a dash is released.
					v.x = Mathf.Lerp(v.x, 0f, Time.deltaTime * 10f);
					CheckJump();
					break;

				case MODE.NORMAL:
					// CheckJump runs before the gravity line, so a jump's 7.5 already loses one
					// frame of gravity. v.x is zeroed every frame, so the character walks only
					// while a direction is held.
					CheckJump();
				
					v.x = 0;
					v.y -= Time.deltaTime * 15f;
					// Double taps are checked before plain holds, so a double tap enters DASH
					// rather than walking.
					if (Left(KeyKind.Double)) {
						dir = true;
						NewMode = MODE.DASH;
					} else if (Right(KeyKind.Double)) {
						dir = false;
						NewMode = MODE.DASH;
					} else if (Left(KeyKind.Normal)) {
						NewMode = MODE.NORMAL;
						dir = true;
						v.x = -1.75f;
					} else if (Right(KeyKind.Normal)) {
						NewMode = MODE.NORMAL;
						dir = false;
						v.x = 1.75f;
					}
					if (Down(KeyKind.Normal)) {
						// A nonzero v.x here means a direction was held this frame, so down turns
						// a walk into a STEP.
						if (v.x != 0) {
							NewMode = MODE.STEP;
						}
					}
					break;

				case MODE.DASH:
					v.y -= Time.deltaTime * 15f;
					if (dir) {
						v.x = -3.5f;
						if (!Left(KeyKind.Normal))
							NewMode = MODE.A_DASH;
						if (Down(KeyKind.Normal))
							NewMode = MODE.DASHSTEP;
					} else {
						v.x = 3.5f;
						if (!Right(KeyKind.Normal))
							NewMode = MODE.A_DASH;
						if (Down(KeyKind.Normal))
							NewMode = MODE.DASHSTEP;
					}
					// A frame that switched to DASHSTEP cannot jump, but one that switched to
					// A_DASH still can.
					if (mode != MODE.DASHSTEP) {
						if (Up(KeyKind.Once)) {
							v.y = 7.5f;
							ground = false;
						}
					}
					break;
				default:
					break;
			}
		}
		MyMethod();
	}

	enum MODE
	{
		NORMAL,
		DASH,
		A_DASH,
		STEP,
		DASHSTEP
	}
}
