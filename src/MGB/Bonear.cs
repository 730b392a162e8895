using UnityEngine;

namespace MGB{
	/// <summary>
	/// A cloth mesh grid of (tate+1) by (haba+1) vertices laid along seven bones; the subclass fills
	/// the arrays in CalcVertices each frame once a cloth is given, and they are written to the mesh.
	/// </summary>
	public class Bonear : MonoBehaviour {
		protected int tate = 32;
		protected int haba = 12;
		protected Vector3[] bases = new Vector3[7];
		protected Quaternion[] quaList = new Quaternion[7];
		protected float[] ratioList = new float[7];
		protected Vector3[] vertices, nm;
		protected Vector2[] uv;
		protected float[] tight, uL, uLp;
		protected Color[] colors;
		/// <summary>
		/// 1 while the cloth is turned to show its back, else 0.
		/// </summary>
		public int isUra2;
		MGBClothMethod cloth;
		Mesh mesh;

		void Awake(){
			int n = (tate + 1) * (haba + 1);
			vertices = new Vector3[n];
			nm = new Vector3[n];
			uv = new Vector2[n];
			tight = new float[n];
			uL = new float[n];
			uLp = new float[n];
			colors = new Color[n];
			int[] triangles = new int[tate * haba * 6];
			for (int i = 0; i < tate; i++) {
				for (int k = 0; k < haba; k++) {
					int a = i * (haba + 1) + k, t = (i * haba + k) * 6;
					triangles[t] = a;
					triangles[t + 1] = a + haba + 1;
					triangles[t + 2] = a + 1;
					triangles[t + 3] = a + 1;
					triangles[t + 4] = a + haba + 1;
					triangles[t + 5] = a + haba + 2;
				}
			}
			mesh = new Mesh();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
		}

		public void SetCloth(MGBClothMethod src){
			cloth = src;
		}

		protected virtual void CalcVertices(MGBClothMethod src){
		}

		void LateUpdate(){
			if (cloth == null)return;
			CalcVertices(cloth);
			// _Rotate counts half turns; within half a turn of 1 the back faces the camera.
			isUra2 = Mathf.Abs(Mathf.Repeat(cloth.morphSrc.GetFloat("_Rotate"), 2f) - 1f) < 0.5f ? 1 : 0;
			mesh.vertices = vertices;
			mesh.normals = nm;
			mesh.uv = uv;
			mesh.colors = colors;
			mesh.RecalculateBounds();
			GetComponent<MeshFilter>().mesh = mesh;
		}
	}
}
