/*
 * Each late frame, feeds a point at the target's x, with fixed height and depth, through myIIR
 * into the camera position.
 */
using UnityEngine;

public class CameraWorker : MonoBehaviour
{

	
	[SerializeField]
	Transform target;
	
	IIR myIIR = new IIR(1f);
	void LateUpdate()
	{
		myIIR.SetHz(1f * Time.deltaTime);
		transform.position = myIIR.Put(new Vector3(target.position.x, 1.33f, -3.5f));		
	}
}
