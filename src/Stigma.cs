/*
 * Runs movement as a state machine over MODE, updating v each frame in EachWork. In the air it
 * applies gravity and allows one extra jump or a fast drop. On the ground the mode sets v, moving
 * between walking, dashing, after-dash slowing and two step moves. NewMode resets ticks, so every
 * mode's timing counts from its entry.
 */
using UnityEngine;

public class Stigma : PlayerLives
{
	/// <summary>
	/// Jumps at 9 while Down(KeyKind.Past) holds and at 7.5 otherwise, then returns to NORMAL,
	/// which restarts ticks.
	/// </summary>
	private void CheckJump()
	{
		if (Up(KeyKind.Once))
		{
			if (Down(KeyKind.Past))
			{
				v.y = 9f;
			}
			else
			{
				v.y = 7.5f;
			}
			NewMode = MODE.NORMAL;
			ground = false;
		}
	}

	protected override void EachWork()
	{
		ticks += Time.deltaTime;
		if (!ground)
		{
			v.y -= Time.deltaTime * 18f;
			// dJump refills on each grounded frame, so only one extra jump happens per airborne
			// stretch. A held side keeps v.x at least 1.75 that way.
			if (dJump && Up(KeyKind.Once))
			{
				dJump = false;
				v.y = 7.5f;
				if (Left(KeyKind.Normal))
				{
					v.x = Mathf.Min(v.x, -1.75f);
				}
				else
				{
					if (Right(KeyKind.Normal))
					{
						v.x = Mathf.Max(v.x, 1.75f);
					}
					else
					{
						v.x = 0f;
					}
				}
				if (Mathf.Abs(v.x) < 2f)
				{
					NewMode = MODE.NORMAL;
				}
			}
			if (Down(KeyKind.Double))
			{
				v.y = -10f;
				dJump = false;
			}
		}
		else
		{
			dJump = true;
			switch (mode)
			{
				case MODE.STEP:
					v.y -= Time.deltaTime * 15f;
					// dir true means negative x. Here v.x starts at 6 and reaches 0 at ticks 0.4,
					// when the step ends; DASHSTEP goes from 7.875 to 0 at 0.45.
					v.x = (dir ? -1f : 1f) * (4f - ticks * 10f) * 1.5f;
					if (ticks > 0.4f)
					{
						NewMode = MODE.NORMAL;
					}
					if (ticks > 0.1f)
					{
						CheckJump();
					}
					break;
				case MODE.DASHSTEP:
					v.y -= Time.deltaTime * 15f;
					v.x = (dir ? -1f : 1f) * (4.5f - ticks * 10f) * 1.75f;
					if (ticks > 0.45f)
					{
						NewMode = MODE.NORMAL;
					}
					if (ticks > 0.2f)
					{
						CheckJump();
					}
					break;
				case MODE.A_DASH:
					if (ticks > 0.2f)
					{
						NewMode = MODE.NORMAL;
					}
					v.x = Mathf.Lerp(v.x, 0f, Time.deltaTime * 10f);
					CheckJump();
					break;
				case MODE.NORMAL:
					CheckJump();
					v.x = 0f;
					v.y -= Time.deltaTime * 15f;
					if (Left(KeyKind.Double))
					{
						dir = true;
						NewMode = MODE.DASH;
					}
					else
					{
						if (Right(KeyKind.Double))
						{
							dir = false;
							NewMode = MODE.DASH;
						}
						else
						{
							if (Left(KeyKind.Normal))
							{
								NewMode = MODE.NORMAL;
								dir = true;
								v.x = -1.75f;
							}
							else
							{
								if (Right(KeyKind.Normal))
								{
									NewMode = MODE.NORMAL;
									dir = false;
									v.x = 1.75f;
								}
							}
						}
					}
					// This runs after the key checks, so Down together with a plain left or right
					// move switches to STEP.
					if (Down(KeyKind.Normal) && v.x != 0f)
					{
						NewMode = MODE.STEP;
					}
					break;
				case MODE.DASH:
					v.y -= Time.deltaTime * 15f;
					if (dir)
					{
						v.x = -3.5f;
						if (!Left(KeyKind.Normal))
						{
							NewMode = MODE.A_DASH;
						}
						if (Down(KeyKind.Normal))
						{
							// Set after the A_DASH check, so Down wins over releasing the
							// direction.
							NewMode = MODE.DASHSTEP;
						}
					}
					else
					{
						v.x = 3.5f;
						if (!Right(KeyKind.Normal))
						{
							NewMode = MODE.A_DASH;
						}
						if (Down(KeyKind.Normal))
						{
							NewMode = MODE.DASHSTEP;
						}
					}
					// Reads the mode after this frame's changes, so pressing Down blocks the jump;
					// the jump leaves the mode at DASH.
					if (mode != MODE.DASHSTEP && Up(KeyKind.Once))
					{
						v.y = 7.5f;
						ground = false;
					}
					break;
			}
		}
		MyMethod();
	}

	[SerializeField]
	private MODE mode;

	private float ticks;

	private bool dJump;

	private MODE NewMode
	{
		set
		{
			mode = value;
			ticks = 0f;
		}
	}

	private enum MODE
	{
		NORMAL,
		DASH,
		A_DASH,
		STEP,
		DASHSTEP
	}
}
