/*
 * Saves one numbered PNG per frame while recording, such as Record/rec_0007.png. StartCapture
 * fixes game time at 30 fps and resets the count, and both static calls need an awakened instance.
 */
using UnityEngine;

public class SimpleCapture : MonoBehaviour {
	[SerializeField] int counter;
	static SimpleCapture self;
	bool cap;

	private void Awake() {
		self = this;
	}

	void Update () {

		if (!cap) { return; }
		Application.CaptureScreenshot("Record/rec_"+counter.ToString("D4")+".png");
		++counter;
	}

	public static void StartCapture(){
		Time.captureFramerate = 30;
		self.cap = true;
		self.counter = 0;
		Debug.Log("rec start");
	}
	public static void StopCapture(){
		Time.captureFramerate = 0;
		self.cap = false;
		Debug.Log("rec end : "+ self.counter);
	}
}
