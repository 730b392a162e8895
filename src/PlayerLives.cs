/*
 * Gives Lives subclasses queries over seven keys: the arrows, then A, S and D. MyMethod must run
 * each frame to update before (the time of the last press) and charge (the seconds held). CheckKey
 * combines those arrays with live Input to answer a KeyKind.
 */
using UnityEngine;

public class PlayerLives : Lives {
	KeyCode[] keys = {
		KeyCode.LeftArrow,
		KeyCode.RightArrow,
		KeyCode.DownArrow,
		KeyCode.UpArrow,
		KeyCode.A,
		KeyCode.S,
		KeyCode.D
	};
	float[] before = new float[8];
	float[] charge = new float[8];
	protected enum KeyKind{Normal, Once, Double, Past, Long};
	/// <summary>
	/// Past stays true for 0.2 s after a press, and Long becomes true after 0.3 s held. Double also
	/// needs a press this frame, so it must be called before MyMethod stamps this frame's press
	/// into before.
	/// </summary>
	bool CheckKey(int k, KeyKind i){
		switch(i){
			default:
				return false;
			case KeyKind.Normal:
				return Input.GetKey(keys[k]);
			case KeyKind.Once:
				return Input.GetKeyDown(keys[k]);
			case KeyKind.Past:
				return before[k] + 0.2f > Time.time;
			case KeyKind.Double:
				return Input.GetKeyDown(keys[k]) && before[k] + 0.2f > Time.time;
			case KeyKind.Long:
				return charge[k] > 0.3f;
		}
	}
	protected bool Left(KeyKind i = KeyKind.Normal){
		return CheckKey(0, i);
	}
	protected bool Right(KeyKind i = KeyKind.Normal){
		return CheckKey(1, i);
	}
	protected bool Up(KeyKind i = KeyKind.Normal){
		return CheckKey(3, i);
	}
	protected bool Down(KeyKind i = KeyKind.Normal){
		return CheckKey(2, i);
	}
	protected bool B1(KeyKind i = KeyKind.Normal){
		return CheckKey(4, i);
	}
	protected bool B2(KeyKind i = KeyKind.Normal){
		return CheckKey(5, i);
	}
	protected bool B3(KeyKind i = KeyKind.Normal){
		return CheckKey(6, i);
	}
	protected void MyMethod(){
		for(int i = 0; i < 7; ++i){
			if(Input.GetKey(keys[i])){
				charge[i] += Time.deltaTime;
			}else{
				charge[i] = 0;
			}
			if(Input.GetKeyDown(keys[i])){
				before[i] = Time.time;
			}
		}
	}
}
