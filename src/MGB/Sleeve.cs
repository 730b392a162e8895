/*
 * Builds a strip mesh of 7 rows by 3 columns. Calc places each row at three Morpher points, offset
 * by their delayed history, so rows further down lag more and swing further.
 */
using UnityEngine;

namespace MGB{
	public class Sleeve : MonoBehaviour {
		[SerializeField] bool isLeft;

		public void SetTex(Texture2D kore){
			GetComponent<MeshRenderer>().material.SetTexture("_MainTex", kore);
		}

		[SerializeField] Bonear seeBone;

		[SerializeField] Morpher point1, point2, point3;

		MeshRenderer mr;
		Mesh m;
		Vector3[] vertices = new Vector3[21];

		private void Awake(){
			m = new Mesh();
			Vector2[] uvs = new Vector2[21];
			float[] xs = new[] { 0.13f, 0.23f, 0.33f, 0.43f, 0.5f };

			// There are six bands between rows, each made of two quads of two triangles, which
			// gives 6×4×3 = 72 indices.
			int[] triangles = new int[6 * 6 * 2];
			for (int i = 0; i < 6; ++i) {
				triangles[0 + i * 12] = 0 + i * 3;
				triangles[1 + i * 12] = 3 + i * 3;
				triangles[2 + i * 12] = 1 + i * 3;

				triangles[3 + i * 12] = 1 + i * 3;
				triangles[4 + i * 12] = 3 + i * 3;
				triangles[5 + i * 12] = 4 + i * 3;

				triangles[6 + i * 12] = 1 + i * 3;
				triangles[7 + i * 12] = 4 + i * 3;
				triangles[8 + i * 12] = 2 + i * 3;

				triangles[9 + i * 12] = 2 + i * 3;
				triangles[10 + i * 12] = 4 + i * 3;
				triangles[11 + i * 12] = 5 + i * 3;
			}

			// v runs from 0.6 at row 0 down to 0 at row 6, and u takes the columns 0.13, 0.33 and
			// 0.43.
			for (int i = 0; i <= 6; ++i) {
				uvs[i * 3] = new Vector2(xs[0], 0.6f - i * 0.1f);
				uvs[i * 3 + 1] = new Vector2(xs[2], 0.6f - i * 0.1f);
				uvs[i * 3 + 2] = new Vector2(xs[3], 0.6f - i * 0.1f);
			}
			
			// Right sleeves mirror u, so 0.13 becomes 0.87.
			if (!isLeft){
				for (int i = 0; i < 21; ++i) {
					uvs[i].x = 1.0f - uvs[i].x;
				}
			}

			m.vertices = vertices;
			m.triangles = triangles;
			m.RecalculateBounds();
			m.uv = uvs;

			GetComponent<MeshFilter>().mesh = m;
			mr = GetComponent<MeshRenderer>();
			GetComponent<MeshRenderer>().sortingLayerName = "Character";
		}

		public void Calc(){
			// Offset strength follows the x scale, so a scale of 0.5 gives mag 4.
			float mag = 8.0f * transform.localScale.x;
			for (int i = 0; i <= 6; ++i) {
				Vector3 kori = Vector3.right * Mathf.Sin(MGBStatics.Clock * 1.0f + i*Mathf.PI/3) * 0.01f;
				// Row i reads history i×300×deltaTime frames back, which is 30 frames at 60 fps
				// for row 6. The offset is scaled by i/6, so row 0 sits exactly on the points.
				vertices[i * 3] = point3.transform.position - point3.Rel((int)(i * 300 * Time.deltaTime)) * mag * i / 6.0f + kori *i;
				vertices[i * 3 + 1] = point2.transform.position - point2.Rel((int)(i * 300 * Time.deltaTime)) * mag * i / 6.0f + kori * i;
				vertices[i * 3 + 2] = point1.transform.position - point1.Rel((int)(i * 300 * Time.deltaTime)) * mag * i / 6.0f + kori * i;
			}
			for (int i = 0; i < 21; ++i) {
				vertices[i].z = 0;
			}
			m.vertices = vertices;
			m.RecalculateBounds();
			GetComponent<MeshFilter>().mesh = m;
			mr.sortingOrder = seeBone.isUra2 * 40;
			// Vertices are built from world positions, so the object is kept at the origin.
			transform.position = Vector3.zero;
		}
	}
}
