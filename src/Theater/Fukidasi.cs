/*
 * Draws a speech balloon. Start builds a rounded body whose tail points at the balloon's local
 * origin, Open fades the body in while revealing the text, and Close hides the text, fades out and
 * destroys the object. right and side must be set before Start, because they choose the offset,
 * the tail vertex and the mirroring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Theater{
	public class Fukidasi : MonoBehaviour {
		[SerializeField] bool right, side;

		public bool Right{ set{ right = value; } }
		public bool Side { set { side = value; } }
		[SerializeField] Transform textMaster;

		[SerializeField] MeshFilter myMesh;
		[SerializeField] TextMesh[] textMeshes;
		[SerializeField] MeshRenderer myRenderer;

		[SerializeField] Color orgColor = new Color(0.9f, 0.9f, 0.8f);

		public void Open(string k){
			StartCoroutine(OpenCor());
			StartCoroutine(NewMesCor(k));
		}
		public void Close() {
			StartCoroutine(CloseCor());
		}
		public void UpdateMessage(string k) {
			StartCoroutine(NewMesCor(k));
		}

		/// <summary>
		/// There must be no more lines than textMeshes. Lines are centred vertically 4 units apart,
		/// so two lines sit at y = 2 and y = -2, and the lines in use are then set to x = 0.
		/// </summary>
		void SetTexts(string k) {
			string[] arrK = k.Split('\n');
			int maxL = 0;
			for (int i = 0; i < arrK.Length; ++i) {
				maxL = Mathf.Max(maxL, arrK[i].Length/2);
			}

			for (int i = 0; i < textMeshes.Length; ++i) {
				textMeshes[i].gameObject.SetActive(false);
				textMeshes[i].transform.localPosition = Vector3.left * maxL * 0.85f + Vector3.down * (i * 4f - (arrK.Length-1)*2f);
			}
			for (int i = 0; i < arrK.Length; ++i) {
				textMeshes[i].gameObject.SetActive(true);
				Vector3 pos = textMeshes[i].transform.localPosition;
				pos.x = 0;
				textMeshes[i].transform.localPosition = pos;
				textMeshes[i].text = arrK[i];
			}
		}


		IEnumerator OpenCor() {
			// Phase rises from 0 to 1 over 0.25 s. The loop can stop short of 1 or pass it, so 1
			// is written afterwards.
			float phase = 0;
			while (phase < 1.0f) {
				myRenderer.material.SetFloat("_Phase", phase);
				yield return null;
				phase += Time.deltaTime / 0.25f;
			}
			myRenderer.material.SetFloat("_Phase", 1.0f);
		}
		IEnumerator CloseCor() {
			for(int i=0;i< textMeshes.Length;++i) {
				textMeshes[i].gameObject.SetActive(false);
			}

			float phase = 0;
			while (phase < 1.0f) {
				myRenderer.material.SetFloat("_Phase", 1.0f - phase);
				yield return null;
				phase += Time.deltaTime / 0.25f;
			}
			Destroy(gameObject);
		}

		/// <summary>
		/// Expects at least three text meshes. After a 1/16 s pause each one fades in over two 1/16
		/// s steps, 7/16 s in all.
		/// </summary>
		IEnumerator NewMesCor(string k) {
			SetTexts(k);

			for(int i=0;i<3;++i) {
				textMeshes[i].GetComponent<Renderer>().sortingOrder = 100;
				textMeshes[i].color = new Color(orgColor.r, orgColor.g, orgColor.b, 0);
			}
			yield return new WaitForSeconds(1.0f / 16);
			for(int i= 0; i < 3; ++i) {
				textMeshes[i].color = new Color(orgColor.r, orgColor.g, orgColor.b, 0.5f);
				yield return new WaitForSeconds(1.0f / 16);
				textMeshes[i].color = new Color(orgColor.r, orgColor.g, orgColor.b, 1);
				yield return new WaitForSeconds(1.0f / 16);
			}

			yield return null;
		}



		void Start () {
			const int segments = 60;
			int offsetA = 40;
			Vector3[] vertices = new Vector3[segments + 1 + 1 + 1 + 3];
			Vector2[] uv = new Vector2[segments + 1 + 1 + 1 + 3];
			Vector2[] uv2 = new Vector2[segments + 1 + 1 + 1 + 3];
			int[] triangles = new int[segments * 3 + 6];
			Mesh m = new Mesh();
			Vector3 offsetPoint = new Vector3(0.65f, 0.7f, 0);
			if (side){
				offsetPoint = new Vector3(1.5f, 0, 0);
				offsetA = 30;
			}

			for (int i = 0; i <= segments; ++i) {
				// Angles step by 6 degrees, and i = 60 repeats i = 0 to close the fan.
				float cos = Mathf.Cos(i * 360 / segments * Mathf.Deg2Rad);
				float sin = Mathf.Sin(i * 360 / segments * Mathf.Deg2Rad);
				// Dividing by (cos^4 + sin^4)^(1/4) turns the circle into a rounded square, which
				// is then stretched 2.25 times in x.
				float r2 = Mathf.Pow(Mathf.Pow(cos, 4) + Mathf.Pow(sin, 4), 1.0f/4);
				uv[i] = new Vector2(1, 0);
				vertices[i] = offsetPoint + 0.5f/r2 * new Vector3(2.25f * Mathf.Cos(i * 360 / segments * Mathf.Deg2Rad), Mathf.Sin(i * 360 / segments * Mathf.Deg2Rad), 0);
			}

			// Index 61 is the centre of the fan, and index 62 is the tail tip at the local origin.
			vertices[segments + 2] = Vector3.zero;
			vertices[segments + 1] = offsetPoint;

			uv[segments + 2] = new Vector2(1, 0);
			uv[segments + 1] = new Vector2(0, 0);
			uv[segments + 3] = new Vector2(1, 0);
			uv[segments + 4] = new Vector2(0.75f, 0);
			uv[segments + 5] = new Vector2(1, 0);

			// The tail base points lie 88% of the way from the centre to rim vertices offsetA-2,
			// offsetA and offsetA+2. In side mode offsetA is 30, the 180-degree rim point facing
			// the origin.
			float px = 0.88f;
			vertices[segments + 3] = vertices[offsetA - 2] * px + offsetPoint * (1-px);
			vertices[segments + 4] = vertices[offsetA] * px + offsetPoint * (1 - px);
			vertices[segments + 5] = vertices[offsetA + 2] * px + offsetPoint * (1 - px);

			// uv2 carries the raw positions. uv.x is 1 on the rim, at the tip and at the outer
			// tail bases, 0.75 at the middle tail base and 0 at the centre.
			for (int i = 0; i <= segments+5; ++i) {
				uv2[i] = new Vector2(vertices[i].x, vertices[i].y);
			}

			for (int i = 0; i < segments; ++i) {
				triangles[i * 3] = segments + 1;
				triangles[i * 3 + 1] = i;
				triangles[i * 3 + 2] = i + 1;
			}
			// Two tail triangles fan out from the tip across the three base points.
			triangles[segments * 3] = segments + 2;
			triangles[segments * 3 + 1] = segments + 5;
			triangles[segments * 3 + 2] = segments + 4;
			triangles[segments * 3 + 3] = segments + 2;
			triangles[segments * 3 + 4] = segments + 4;
			triangles[segments * 3 + 5] = segments + 3;

			m.vertices = vertices;
			m.triangles = triangles;
			m.uv = uv;
			m.uv2 = uv2;
			myMesh.mesh = m;

			// Right balloons mirror the body in x and move the text to match.
			if (side){
				textMaster.transform.localPosition = new Vector3(right ? -1.5f : 1.5f,0.0f,0.0f);
				if (right) {
					myRenderer.gameObject.transform.localScale = new Vector3(-1, 1, 0);
				}
			}else if (right) {
				textMaster.transform.localPosition = new Vector3(-0.65f, 0.7f, 0);
				myRenderer.gameObject.transform.localScale = new Vector3(-1, 1, 0);
			}
		}
	}
}
