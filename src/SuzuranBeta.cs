/*
 * Controls a keyboard-driven character. Run stores the folder name and starts LoadMethod, which
 * loads the character and three motion sets through an MGBOperator and sets loaded only after all
 * four loads. EachWork does nothing before that. Afterwards it runs a MODE state machine split by
 * air and ground, writing the inherited v, dir and ground and choosing the motion name. It then
 * records arrow-press times for double-tap checks and calls LastMethod to sync the collider,
 * shadow and tilt. LateUpdate fades the fire renderers by fired, and EachWork2 handles the same
 * input in a simpler way without modes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SuzuranBeta : Lives
{
	[SerializeField]
	string folderName;
	[SerializeField]
	GameObject[] bulletPrefabs;
	[SerializeField]
	Attacker burning;
	/// <summary>
	/// Movement state. The A_ states follow the end of a dash, flight or burn and let velocity
	/// decay or fall.
	/// </summary>
	[SerializeField]
	MODE mode;
	[SerializeField]
	Transform eee;

	enum MODE
	{
		NORMAL, DASH, A_DASH, FLY, A_FLY, BURNING, WAIT, FLYDASH, A_FLYDASH
	}

	MGBInterface.MGBOperator mOperator;
	bool loaded;
	[SerializeField]
	MeshRenderer myFireR1;
	[SerializeField]
	MeshRenderer myFireR2;
	[SerializeField]
	MeshRenderer myFireR3;
	[SerializeField]
	MeshRenderer myFireR4;
	/// <summary>
	/// Fire intensity from 0 to 1. It rises 6 per second in BURNING and falls 4 per second
	/// otherwise, so it is full in about 0.17 s and gone in 0.25 s.
	/// </summary>
	float fired;
	/// <summary>
	/// Time spent standing idle on the ground; it selects the boring motions.
	/// </summary>
	float nTime;

	/// <summary>
	/// Times of the last arrow presses. They are written at the end of EachWork, so during the
	/// state logic they still hold the previous press, which is what the double-tap tests compare
	/// against.
	/// </summary>
	float beforeLeft;
	float beforeRight;
	float beforeUp;
	float beforeDown;

	float chargeStartTime;

	bool charging;

	/// <summary>
	/// Time since entering BURNING or WAIT; it is reset on each entry.
	/// </summary>
	float bTime;
	/// <summary>
	/// Set while Z is held. Shot poses and the ground-move lock last 0.2 s after release.
	/// </summary>
	float lastShot;
	[SerializeField]
	private ShadowMaker shadow;

	IEnumerator LoadMethod ()
	{
		// Both paths are file URLs in folders beside the application's data folder.
		string filePath = "file://" + Application.dataPath + "/../CharaData/" + folderName + "/data.json";
		string motionPath = "file://" + Application.dataPath + "/../MotionData/";

		mOperator = MGBInterface.MGBOperator.Create (eee);

		//キャラクターのロード
		yield return StartCoroutine (mOperator.LoadCharacter (filePath));
		yield return StartCoroutine (mOperator.LoadMotion (motionPath + "_01_dailySet.json"));
		yield return StartCoroutine (mOperator.LoadMotion (motionPath + "_02_actionSet.json"));
		yield return StartCoroutine (mOperator.LoadMotion (motionPath + "_00_standardSet.json"));
		// Set only after every load coroutine has finished; EachWork and EachWork2 return early
		// until then.
		loaded = true;
	}

	public void Run (string kore)
	{
		folderName = kore;

		StartCoroutine (LoadMethod ());
	}

	void LateUpdate ()
	{
		// dir true means facing left, and renderers 1 and 3 move to the facing side. When facing
		// right, they are also rotated 180 degrees about z.
		myFireR1.transform.localPosition = new Vector3 (dir ? -0.5f : 0.5f, 0.7f, 0);
		myFireR3.transform.localPosition = new Vector3 (dir ? -0.5f : 0.5f, 0.7f, 0);

		myFireR1.transform.rotation = !dir ? Quaternion.Euler (Vector3.back * 180f) : Quaternion.identity;
		myFireR3.transform.rotation = !dir ? Quaternion.Euler (Vector3.back * 180f) : Quaternion.identity;

		myFireR1.sortingLayerName = "Over";
		myFireR2.sortingLayerName = "Over";

		// At full fire, renderers 1 and 2 get alpha 0.33 and renderers 3 and 4 get 0.5.
		myFireR1.material.SetColor ("_Color", new Color (1, 0.5f, 0.25f, fired * 0.33f));
		myFireR2.material.SetColor ("_Color", new Color (1, 0.5f, 0.25f, fired * 0.33f));
		myFireR3.material.SetColor ("_Color", new Color (1, 0.5f, 0.25f, fired * 0.5f));
		myFireR4.material.SetColor ("_Color", new Color (1, 0.5f, 0.25f, fired * 0.5f));
	}

	void TestShot ()
	{
		// Invoked 0.125 s after a Z press. It spawns the shot 0.75 ahead, at height 0.65 if down
		// is held at that moment and 0.95 otherwise, aimed along the facing.
		GameObject shot = Instantiate (bulletPrefabs [0]) as GameObject;
		shot.SetActive (true);
		if (Input.GetKey (KeyCode.DownArrow)) {
			shot.transform.position = transform.position + Vector3.right * (dir ? -1 : 1) * 0.75f + Vector3.up * 0.65f;
		} else {
			shot.transform.position = transform.position + Vector3.right * (dir ? -1 : 1) * 0.75f + Vector3.up * 0.95f;
		}
		shot.GetComponent<Lives> ().Dir = dir;
		shot.GetComponent<Fire1> ().mx = dir ? -1 : 1;
		shot.GetComponent<Fire1> ().my = 0;
	}

	void TestShotJ ()
	{
		GameObject shot = Instantiate (bulletPrefabs [1]) as GameObject;
		shot.SetActive (true);
		shot.transform.position = transform.position + Vector3.right * (dir ? -1 : 1) * 0.75f + Vector3.up * 0.85f;
		// The integer Random.Range yields -15 to 14 degrees of spread around the facing, at speed
		// 10.
		shot.GetComponent<Bullet> ().V = Quaternion.Euler (Vector3.forward * Random.Range (-15, 15)) * new Vector3 (dir ? -1 : 1, 0) * 10f;
		shot.GetComponent<Lives> ().Dir = dir;
	}

	protected override void EachWork ()
	{
		if (!loaded) {
			return;
		}

		bool forStand = true;
		// Reset every frame; only the boring2 idle sets face 2.
		mOperator.Face = 0;

		burning.gameObject.SetActive (mode == MODE.BURNING);
		// The character cannot be hit while burning or in the wait after it.
		GetComponent<Collider> ().enabled = mode != MODE.BURNING && mode != MODE.WAIT;
		bTime += Time.deltaTime;

		if (mode == MODE.BURNING) {
			fired = Mathf.Clamp01 (fired + Time.deltaTime * 6f);
			forStand = false;
			mOperator.Motion = "Rush";
		} else {
			fired = Mathf.Clamp01 (fired - Time.deltaTime * 4f);
			if (Input.GetKey (KeyCode.Z)) {
				lastShot = Time.time;
			}
			// Clearing forStand keeps the later fly and stand defaults from replacing the shot
			// pose.
			if (lastShot + 0.2f > Time.time) {
				forStand = false;
				if (!ground) {
					mOperator.Motion = "flyShot";
					forStand = false;
				} else {
					if (Input.GetKey (KeyCode.DownArrow)) {
						mOperator.Motion = "shagamiShot";
						forStand = false;
					} else {
						mOperator.Motion = "Shot";
						forStand = false;
					}
				}
			}
		}

		// Z during a dash or fly-dash starts a burn, resetting its timer and keeping 75% of
		// velocity. Otherwise it schedules a shot.
		if (Input.GetKeyDown (KeyCode.Z)) {
			if (mode == MODE.DASH || mode == MODE.FLYDASH) {
				mode = MODE.BURNING;
				bTime = 0;
				v *= 0.75f;
			} else {
				Invoke ("TestShot", 0.125f);
				charging = true;
				chargeStartTime = Time.time;
			}
		}

		if (!ground) {
			switch (mode) {
			case MODE.BURNING:
				{
					// In the air, a burn slows x for 0.15 s, then holds ±8 horizontally with no
					// vertical speed until 0.45 s. It then keeps 35% of x and switches to WAIT.
					if (bTime < 0.15f) {
						v.x = Mathf.Lerp (v.x, 0f, Time.deltaTime * 2f);
					} else if (bTime < 0.45f) {
						v.y = 0f;
						v.x = dir ? -8 : 8;
					} else {
						bTime = 0;
						v.x *= 0.35f;
						mode = MODE.WAIT;
					}
				}
				break;
			case MODE.FLY:
				{
					if (forStand) {
						mOperator.Motion = "fly";
					}

					// Flight damps velocity toward zero and applies gravity of 4. Up and down
					// change v.y by 8 per second and left and right change v.x by 4, so holding up
					// gives a net climb of 4.
					v = Vector3.Lerp (v, Vector3.zero, Time.deltaTime * 2f);
					v.y -= Time.deltaTime * 4f;
					if (Input.GetKey (KeyCode.UpArrow)) {
						v.y += 8f * Time.deltaTime;
					}
					if (Input.GetKey (KeyCode.LeftArrow)) {
						v.x -= 4f * Time.deltaTime;
					}
					if (Input.GetKey (KeyCode.RightArrow)) {
						v.x += 4f * Time.deltaTime;
					}
					if (Input.GetKey (KeyCode.DownArrow)) {
						v.y -= 8f * Time.deltaTime;
					}

					// A second press within 0.3 s of the previous one is a double tap: down drops
					// into A_FLY, and left or right starts a fly-dash in that direction.
					if (Input.GetKeyDown (KeyCode.DownArrow)) {
						if (beforeDown > Time.time - 0.3f) {
							mode = MODE.A_FLY;
						}
					}
					if (Input.GetKeyDown (KeyCode.LeftArrow)) {
						if (beforeLeft > Time.time - 0.3f) {
							mode = MODE.FLYDASH;
							dir = true;
						}
					} else if (Input.GetKeyDown (KeyCode.RightArrow)) {
						if (beforeRight > Time.time - 0.3f) {
							mode = MODE.FLYDASH;
							dir = false;
						}
					}
					
					break;
				}
			case MODE.FLYDASH:
				{
					mOperator.Motion = "Dash";
					forStand = false;

					// Damping of 3 per second against a push of 12 per second settles near a speed
					// of 4 (12 / 3).
					v.x = Mathf.Lerp (v.x, 0f, Time.deltaTime * 3f);
					v.y = Mathf.Lerp (v.y, 0f, Time.deltaTime * 3f);

					if (dir) {
						v.x -= 12f * Time.deltaTime;
						if (!Input.GetKey (KeyCode.LeftArrow)) {
							mode = MODE.A_FLYDASH;
						}
					} else {
						v.x += 12f * Time.deltaTime;
						if (!Input.GetKey (KeyCode.RightArrow)) {
							mode = MODE.A_FLYDASH;
						}
					}
					break;
				}
			case MODE.WAIT:
				{
					// Wait ends after 0.3 s or below y 0, and it falls through to A_FLY gravity in
					// the same frame.
					if (bTime > 0.3f || transform.position.y < 0f) {
						mode = MODE.A_FLY;
					}
					goto case MODE.A_FLY;
				}
			case MODE.A_FLY:
			case MODE.A_FLYDASH:
				// Falling uses gravity of 12, three times the ground and flight value.
				v.y -= Time.deltaTime * 4f * 3f;
				if (v.y > 0.5f) {
					mOperator.Motion = "JumpUp";
				} else {
					mOperator.Motion = "JumpDown";
				}
				break;
			default:
				{
					v.y -= Time.deltaTime * 4f * 3f;

					// In the air, NORMAL, DASH and A_DASH switch to flight on an up or side press;
					// a side press also sets the facing.
					if (Input.GetKeyDown (KeyCode.UpArrow)) {
						mode = MODE.FLY;
					}
					if (Input.GetKeyDown (KeyCode.LeftArrow)) {
						mode = MODE.FLY;
						dir = true;
					} else if (Input.GetKeyDown (KeyCode.RightArrow)) {
						mode = MODE.FLY;
						dir = false;
					}

					if (v.y > 0.5f) {
						mOperator.Motion = "JumpUp";
					} else {
						mOperator.Motion = "JumpDown";
					}
					break;
				}
			}
		} else {
			switch (mode) {
			case MODE.BURNING:
				{
					// A ground burn keeps gravity, follows the same 0.15 s and 0.45 s timing, and
					// keeps half of x at the end.
					v.y -= Time.deltaTime * 4f;

					if (bTime < 0.15f) {
						v.x = Mathf.Lerp (v.x, 0f, Time.deltaTime * 2f);
					} else if (bTime < 0.45f) {
						v.x = dir ? -8 : 8;
					} else {
						v.x *= 0.5f;
						mode = MODE.WAIT;
						bTime = 0;
					}
					break;
				}
			case MODE.WAIT:
				{
					v.x = Mathf.Lerp (v.x, 0f, Time.deltaTime * 3f);
					if (bTime > 0.3f) {
						mode = MODE.A_DASH;
					}
					break;
				}
			case MODE.FLYDASH:
			case MODE.A_FLYDASH:
				// Landing turns dash states into A_DASH and flight states into NORMAL, then runs
				// the ground handling in the same frame.
				mode = MODE.A_DASH;
				goto case MODE.NORMAL;
			case MODE.FLY:
			case MODE.A_FLY:
				mode = MODE.NORMAL;
				goto case MODE.NORMAL;
			case MODE.NORMAL:
			case MODE.A_DASH:
				{
					v.y -= Time.deltaTime * 4f;
					// A_DASH lets x slide to zero, while NORMAL stops at once unless walking sets
					// it below.
					if (mode == MODE.A_DASH) {
						v.x = Mathf.Lerp (v.x, 0f, Time.deltaTime * 5f);
					} else {
						v.x = 0f;
					}

					// Within 0.2 s of a shot, jumping, crouching, walking and dashing are ignored.
					if (lastShot + 0.2f > Time.time) {

					} else {
						if (Input.GetKeyDown (KeyCode.UpArrow)) {
							forStand = false;
							// Pressing up within 0.2 s of down gives a high jump of 7.5 instead of
							// 5.5.
							if (beforeDown > Time.time - 0.2f) {
								v.y = 7.5f;
							} else {
								v.y = 5.5f;
							}
							ground = false;
							mOperator.Motion = "JumpUp";
						}

						// Holding down to crouch blocks walking and dashing.
						if (Input.GetKey (KeyCode.DownArrow)) {
							if (forStand) {
								mOperator.Motion = "shagami";
							}
							forStand = false;
						} else {
							if (Input.GetKey (KeyCode.LeftArrow)) {
								dir = true;
								mode = MODE.NORMAL;
								if (forStand) {
									mOperator.Motion = "walk";
								}
								forStand = false;
								v.x = -1.25f;
							} else if (Input.GetKey (KeyCode.RightArrow)) {
								dir = false;
								mode = MODE.NORMAL;
								if (forStand) {
									mOperator.Motion = "walk";
								}
								forStand = false;
								v.x = 1.25f;
							}

							// The facing is already set by the walk branch above; a double tap
							// within 0.3 s upgrades the walk to a dash.
							if (Input.GetKeyDown (KeyCode.LeftArrow)) {
								if (beforeLeft > Time.time - 0.3f) {
									mOperator.Motion = "run";
									mode = MODE.DASH;
								}
							} else if (Input.GetKeyDown (KeyCode.RightArrow)) {
								if (beforeRight > Time.time - 0.3f) {
									mOperator.Motion = "run";
									mode = MODE.DASH;
								}
							}
						}
					}
					break;
				}
			case MODE.DASH:
				{
					mOperator.Motion = "run";
					forStand = false;

					v.x = Mathf.Lerp (v.x, 0f, Time.deltaTime * 3f);
					v.y -= Time.deltaTime * 4f;

					if (dir) {
						v.x -= 12f * Time.deltaTime;
						if (!Input.GetKey (KeyCode.LeftArrow)) {
							mode = MODE.A_DASH;
						}
					} else {
						v.x += 12f * Time.deltaTime;
						if (!Input.GetKey (KeyCode.RightArrow)) {
							mode = MODE.A_DASH;
						}
					}

					// Jumping from a dash always gives 5.5 and keeps the horizontal momentum.
					if (Input.GetKeyDown (KeyCode.UpArrow)) {
						forStand = false;
						v.y = 5.5f;
						ground = false;
						mOperator.Motion = "JumpUp";
					}
					break;
				}
			}

			// The idle cycle plays stand, boring1 from 6 to 10 s, stand again, boring2 with face 2
			// from 16 to 24 s, and then restarts. Any other pose resets it.
			if (forStand) {
				mOperator.Motion = "stand";
				nTime += Time.deltaTime;
				if (nTime > 6f && nTime < 10f) {
					mOperator.Motion = "boring1";
				}
				if (nTime > 16f && nTime < 24f) {
					mOperator.Motion = "boring2";
					mOperator.Face = 2;
				}
				if (nTime >= 24f) {
					nTime = 0f;
				}
			} else {
				nTime = 0f;
			}
		}
		mOperator.Dir = dir;
		
		// Recorded after the state logic so a press is never compared against itself.
		if (Input.GetKeyDown (KeyCode.LeftArrow)) {
			beforeLeft = Time.time;
		}
		if (Input.GetKeyDown (KeyCode.RightArrow)) {
			beforeRight = Time.time;
		}
		if (Input.GetKeyDown (KeyCode.DownArrow)) {
			beforeDown = Time.time;
		}
		if (Input.GetKeyDown (KeyCode.UpArrow)) {
			beforeUp = Time.time;
		}
		
		LastMethod ();
	}
	
	void LastMethod ()
	{
		// Rot is in degrees. The shadow width is 0.75 at 0 degrees and 1.875 at 90 degrees.
		float rotInRunning = mOperator.Rot;
		// Multiplying by 0 keeps the center fixed at (0, 0.75, 0).
		GetComponent<CapsuleCollider> ().center = new Vector3 (0f, 0.75f, 0f) - mOperator.Offset * 0f;

		shadow.offset = -Vector3.Scale (mOperator.Offset, Vector3.right);
		shadow.transform.localScale = new Vector3 (1 + 1.5f * Mathf.Abs (Mathf.Sin (rotInRunning * Mathf.Deg2Rad)), 1f, 1f) * 0.75f;
		// Depth is 1 at y 0, 0.5 at y 2 and 0 from y 4 upward.
		shadow.depth = Mathf.Clamp01 (1f - transform.position.y / 4f);

		//外においておきたい処理
		transform.eulerAngles = Vector3.forward * rotInRunning;
		// Keeps eee at zero world rotation while the body tilts by Rot.
		eee.eulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Simpler control without modes. It applies constant gravity of 10.5, walks at ±1.25 and shows
	/// the shot pose while Z is held. It writes the facing straight to mOperator, and the collider
	/// center follows the motion offset.
	/// </summary>
	protected void EachWork2 ()
	{
		if (!loaded) {
			return;
		}

		bool forStand = true;
		v.y -= Time.deltaTime * 3.5f * 3;

		if (!ground) {
			// Each up press in the air resets v.y to 4.5, so repeated presses keep the character
			// aloft.
			if (Input.GetKeyDown (KeyCode.UpArrow)) {
				forStand = false;
				v.y = 4.5f;

				if (Input.GetKey (KeyCode.LeftArrow)) {
					v.x = -1.25f;
				} else if (Input.GetKey (KeyCode.RightArrow)) {
					v.x = 1.25f;
				}
			}

			if (forStand) {
				if (v.y > 0.5f) {
					mOperator.Motion = "JumpUp";
				} else {
					mOperator.Motion = "JumpDown";
				}
			}
		} else {
			v.x = 0;
			if (Input.GetKey (KeyCode.Z)) {
				mOperator.Motion = "Shot";
				forStand = false;
			} else {
				if (Input.GetKey (KeyCode.DownArrow)) {
					mOperator.Motion = "shagami";
					forStand = false;
				} else {
					if (Input.GetKeyDown (KeyCode.UpArrow)) {
						forStand = false;
						v.y = 4.5f;
						ground = false;
						mOperator.Motion = "JumpUp";
					}

					if (Input.GetKey (KeyCode.LeftArrow)) {
						mOperator.Dir = true;
						mOperator.Motion = "walk";
						forStand = false;
						v.x = -1.25f;
					} else if (Input.GetKey (KeyCode.RightArrow)) {
						mOperator.Dir = false;
						mOperator.Motion = "walk";
						forStand = false;
						v.x = 1.25f;
					}
				}
			}

			if (forStand) {
				mOperator.Motion = "stand";
			}
		}

		float rotInRunning = mOperator.Rot;
		GetComponent<CapsuleCollider> ().center = new Vector3 (0f, 0.75f, 0f) - mOperator.Offset;

		shadow.offset = -Vector3.Scale (mOperator.Offset, Vector3.right);
		shadow.transform.localScale = new Vector3 (1 + 1.5f * Mathf.Abs (Mathf.Sin (rotInRunning * Mathf.Deg2Rad)), 1f, 1f) * 0.75f;
		shadow.depth = Mathf.Clamp01 (1f - transform.position.y / 4f);

		//外においておきたい処理
		transform.eulerAngles = Vector3.forward * rotInRunning;
		eee.eulerAngles = Vector3.zero;
	}
}
