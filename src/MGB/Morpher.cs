/*
 * Moves a point that trails its transform with damped velocity and keeps it within limit. It also
 * logs 240 frames of its offset so Rel can read it back with a delay. Each Update either resets
 * from MGBStatics or integrates, then applies both limits and writes the next ring slot.
 */
using UnityEngine;

namespace MGB{
	public class Morpher : MonoBehaviour{
		public bool limitter;
		[SerializeField] Transform seeLimitter;
		[SerializeField] float limit = 0.15f;
		[SerializeField] bool iired;

		Vector3 v, pos;
		Vector3[] logs = new Vector3[240];
		private int myCounter;

		IIR rIIR = new IIR(1.0f);

		/// <summary>
		/// Reads the offset from old frames back, capped at 239, so 300 gives the oldest slot. It
		/// adds 0.2 times -air with a ±10% wobble and clamps the sum to limit.
		/// </summary>
		public Vector3 Rel(int old){
			return Vector3.ClampMagnitude(
				-MGBStatics.air * 0.016666f * 12.0f * (1.0f + 0.1f * Mathf.Cos(MGBStatics.Clock * 5.0f + old*Mathf.PI * 0.25f)) +
				logs[(myCounter+240 - Mathf.Min(239,old))%240],
				limit);
		}

		private void Update(){
			if(MGBStatics.morphReset){
				v = MGBStatics.morphResetVec * 35.0f;
				Vector3 kori = -MGBStatics.morphResetVec*limit;
				rIIR.Hack(kori);
				for(int i=0;i<240;++i){
					logs[i] = kori;
					pos = transform.position - kori;
				}
				return;
			}
			rIIR.SetHz(10.0f * Time.deltaTime);
			v += MGBStatics.morphVec * 3.5f * Time.deltaTime;
			v = Vector3.Lerp(v, Vector3.zero, Time.deltaTime * 0.5f);
			pos += v * Time.deltaTime;

			if (limitter){
				Vector3 app = (pos - transform.position) + 0.0f * MGBStatics.air * Time.deltaTime * 4.0f * (1.0f + 0.1f * Mathf.Sin(MGBStatics.Clock * 5.0f));
				Vector3 limitAxis = seeLimitter.TransformVector(Vector3.right);
				Quaternion kj = Quaternion.FromToRotation(Vector3.right, limitAxis);
				// In the frame of seeLimitter's right axis the positive x part is dropped, so the
				// point never moves out along that axis.
				app = Quaternion.Inverse(kj) * app;
				if (app.x > 0){ app.x = 0.0f; }
				app = kj * app;
				pos = transform.position + app;
			}

			Vector3 ap = (pos - transform.position) + 0.0f*MGBStatics.air * Time.deltaTime * 4.0f * (1.0f + 0.1f * Mathf.Sin(MGBStatics.Clock*5.0f));
			if(ap.magnitude > limit){
				// With limit 0.15 and an offset of 0.25 on x, the offset clamps to 0.15 and v.x
				// gains -0.2, which pushes the point back inward.
				v += (Vector3.ClampMagnitude(ap, limit) - ap) * 2.0f;
				pos = transform.position + Vector3.ClampMagnitude(ap, limit);
			}

			myCounter = (myCounter + 1) % 240;
			if (iired){
				logs[myCounter] = rIIR.Put(transform.position - pos);
			}else{
				logs[myCounter] = transform.position - pos;
			}
		}
	}
}
