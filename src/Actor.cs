/*
 * Shows a speech balloon through TalkManager and reports how long it should stay on screen.
 */
using UnityEngine;

public class Actor : MonoBehaviour {
	[SerializeField] Vector3 talkOffset;
	[SerializeField] Vector3 sideTalkOffset;

	public Vector3 TalkOffset { get{ return talkOffset; } }
	public Vector3 SideTalkOffset { get { return sideTalkOffset; } }

	[HideInInspector] public bool rightMode;
	[HideInInspector] public bool sideMode;

	public float Talk(string kore, bool res = true) {
		Debugger.Log("phase1");
		Theater.TalkManager.Talk(kore, this, res);
		// The hold time is 1 + 0.1 s per character, so 9 characters give 1.9 s.
		return 1.0f + kore.Length*0.1f;
	}
}
