using System.Collections.Generic;
using UnityEngine;

namespace MGB{
	/// <summary>
	/// The head: holds one HairSet per hair set of the character and shows the one whose rot is
	/// nearest the body's turn, rebuilding its hair each frame; shows the Face as a row of the face
	/// texture, its column the nearest of faceRots.
	/// </summary>
	public class FaceSystem : MonoBehaviour {
		/// <summary>
		/// Mirror sign of the rig: 1 facing right, -1 facing left.
		/// </summary>
		public float ihk = 1f;
		[SerializeField] MeshRenderer faceRenderer;
		List<HairSet> hairSets = new List<HairSet>();
		int[] faceRots = new int[]{0};
		int faceV = 1, face, column;
		Mesh faceMesh;
		HairSet shown;

		void Awake(){
			faceMesh = new Mesh();
			faceMesh.vertices = new Vector3[]{ new Vector3(-0.5f,-0.5f,0), new Vector3(0.5f,-0.5f,0), new Vector3(-0.5f,0.5f,0), new Vector3(0.5f,0.5f,0) };
			faceMesh.triangles = new int[]{ 0, 2, 1, 1, 2, 3 };
			faceRenderer.GetComponent<MeshFilter>().mesh = faceMesh;
			ShowFace();
		}

		public void AddHair(HairSet set){
			hairSets.Add(set);
			shown = null;
			Turn = 0;
		}

		public void SetFace(Texture2D tex, int[] rots, int v){
			faceRenderer.material.SetTexture("_MainTex", tex);
			faceRenderer.sortingLayerName = "Character";
			if (rots != null && rots.Length > 0) faceRots = rots;
			faceV = Mathf.Max(1, v);
			ShowFace();
		}

		public int Face{
			set{
				face = value;
				ShowFace();
			}
		}

		/// <summary>
		/// The body's turn in degrees (the pose's masRotY).
		/// </summary>
		public float Turn{
			set{
				HairSet best = null;
				foreach (HairSet h in hairSets) {
					if (best == null || Mathf.Abs(h.rot - value) < Mathf.Abs(best.rot - value)) best = h;
				}
				if (best != shown) {
					foreach (HairSet h in hairSets) {
						h.front.gameObject.SetActive(h == best);
						h.back.gameObject.SetActive(h == best);
					}
					shown = best;
				}
				int c = 0;
				for (int i = 1; i < faceRots.Length; i++) {
					if (Mathf.Abs(faceRots[i] - value) < Mathf.Abs(faceRots[c] - value)) c = i;
				}
				if (c != column) {
					column = c;
					ShowFace();
				}
			}
		}

		void ShowFace(){
			float w = 1f / faceRots.Length, h = 1f / faceV;
			float u = column * w, v = 1f - (face + 1) * h;
			faceMesh.uv = new Vector2[]{ new Vector2(u, v), new Vector2(u + w, v), new Vector2(u, v + h), new Vector2(u + w, v + h) };
		}

		void LateUpdate(){
			if (shown == null)return;
			shown.front.CalcMesh();
			shown.back.CalcMesh();
		}
	}
}
