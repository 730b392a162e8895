/*
 * Each LateUpdate, it places itself under its parent at y 0 plus offset and sends depth to _Depth.
 */
using UnityEngine;

public class ShadowMaker : MonoBehaviour {
	public Vector3 offset;
	public float depth = 1f;
	void LateUpdate(){
		Vector3 v = transform.parent.position;
		v.y = 0f;
		transform.position = v + offset;
		GetComponent<MeshRenderer>().material.SetFloat("_Depth", depth);
	}
}
