/*
 * Drives a keyboard-controlled character whose model is an MGBOperator created from a resource and
 * filled from JSON files at runtime. Start launches the load, and EachWork does nothing until it
 * ends. After that, each step applies gravity and picks velocity and a motion name from the arrow
 * keys and Z, depending on ground contact. It then copies the operator's rotation and offset onto
 * the body and collider.
 */
using UnityEngine;
using System.Collections;
using MGBInterface;

//実験用アバター

public class Chimera : Lives
{

	[SerializeField]
	Transform eee;
	MGBOperator mOperator;
	
	bool isJA;
	bool loaded = false;
	[SerializeField]
	Vector3 rrrr;
	[SerializeField]
	float kkk;
	
	IEnumerator LoadMethod()
	{
		// The operator is parented under eee with unit scale at zero local position, so it follows
		// that transform.
		mOperator = (Instantiate(Resources.Load("MGBMaster")) as GameObject).GetComponent<MGBOperator>();
		mOperator.transform.SetParent(eee);
		mOperator.transform.localScale = Vector3.one;
		mOperator.transform.localPosition = Vector3.zero;
		string filePath = "file://" + Application.dataPath + "/../CharaData/Chimera/data.json";
		string motionPath = "file://" + Application.dataPath + "/../MotionData/defaultSet.json";
		// Character data loads before motion data, and loaded is set only after both finish.
		yield return StartCoroutine(mOperator.LoadCharacter(filePath));
		yield return StartCoroutine(mOperator.LoadMotion(motionPath));
		loaded = true;
	}
	
	void Start ()
	{
		StartCoroutine(LoadMethod());
	}
	
	protected override void EachWork()
	{
		if (!loaded)
		{
			return;
		}
		bool done = true;
        // Gravity here is 10.5 per second squared and replaces the base Lives step.
        v.y -= Time.deltaTime * 3.5f * 3f;
        if (!ground)
        {
	        if (Input.GetKey (KeyCode.Z))
	        {
	            isJA = true;
	        }
	        if (isJA)
	        {
	            mOperator.Motion = "JumpAttack";
	            done = false;
	        }
	        else if (Input.GetKeyDown(KeyCode.UpArrow))
	        {
	            done = false;
	            v.y = 4.5f;
	            if (Input.GetKey(KeyCode.LeftArrow))
	            {
	                v.x = -1.25f;
	            }
	            else if (Input.GetKey(KeyCode.RightArrow))
	            {
	                v.x = 1.25f;
	            }
	        }
	        if (done)
	        {
	            // Upward speed above 0.5 counts as rising; anything lower, including falling,
	            // shows JumpDown.
	            if (v.y > 0.5f)
	            {
	                mOperator.Motion = "JumpUp";
	            }
	            else
	            {
					mOperator.Motion = "JumpDown";
	            }
	        }
        }
        else
        {
			isJA = false;
			// On the ground, horizontal speed is reset each step, so the body moves sideways only
			// while an arrow key is held.
			v.x = 0f;
			if (Input.GetKey (KeyCode.Z))
			{
				mOperator.Motion = "Attack";
				done = false;
			}
			else if (Input.GetKey(KeyCode.DownArrow))
			{
				mOperator.Motion = "shagami";
				done = false;
			}
			else
			{
				if (Input.GetKeyDown(KeyCode.UpArrow))
				{
					done = false;
					v.y = 4.5f;
					ground = false;
					mOperator.Motion = "JumpUp";
				}
				if (Input.GetKey (KeyCode.LeftArrow))
				{
					// Dir true means facing left, matching the left-true convention in Lives.
					mOperator.Dir = true;
					mOperator.Motion = "walk";
					done = false;
					v.x = -1.25f;
				}
				else if (Input.GetKey (KeyCode.RightArrow))
				{
					mOperator.Dir = false;
					mOperator.Motion = "walk";
					done = false;
					v.x = 1.25f;
				}
			}
			if (done)
			{
				mOperator.Motion = "stand";
			}
        }
		kkk = mOperator.Rot;
		GetComponent<CapsuleCollider>().center = new Vector3(0f, 0.8f, 0f) - mOperator.Offset;
		// Rot is applied as a z tilt to the body, and eee's world rotation is then reset so the
		// model stays unrotated.
		transform.eulerAngles = Vector3.forward * kkk;
		eee.eulerAngles = Vector3.zero;
	}
}
