using UnityEngine;

namespace MGB{
	/// <summary>
	/// A bone point that sits at the centre of two bones (between the knees or the feet); backPos is
	/// where it rests in its parent's space, the "space bone" a slit cloth hangs from instead.
	/// </summary>
	public class GetCent : MonoBehaviour {
		[SerializeField] Transform left, right;
		public Vector3 backPos;
		Vector3 rest;

		void Awake(){
			rest = transform.localPosition;
		}

		void Update(){
			backPos = transform.parent.TransformPoint(rest);
			transform.position = (left.position + right.position) * 0.5f;
		}
	}
}
