/*
 * Turns a morph image into a hair mesh on a 66 by 76 grid whose odd rows are offset, then bends it
 * each frame. MakeMesh labels non-dark regions grown from green seed pixels, spreads each label
 * and a blue-channel pull amount over the grid, and pulls each vertex toward its region's seed,
 * keeping the rest offset in rels and its scaled length in mags. CalcMesh reads a Morpher history
 * delayed in proportion to mags, smooths it, and rotates and stretches each rest offset around its
 * base. SetData has to run first, as it sets morph and builds the mesh.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MGB{
	public class CalcHair : MonoBehaviour {
		private const int yoko = 66; // 横幅
		private const int tate = 76; // 高さ
		/// <summary>
		/// 上位の顔オブジェクトを登録する
		/// 顔完成したときに行う処理がある
		/// </summary>
		[SerializeField] FaceSystem masterFace;
		[SerializeField] int order;
		[SerializeField] Morpher morpher;
		/// <summary>
		/// Set by SetData and read only by MakeMesh.
		/// </summary>
		Texture2D morph; // モーフ画像(リミット用)を外部から追加する
		/// <summary>
		/// Region label per image pixel; 0 means unlabelled or dark.
		/// </summary>
		int[] fulcrums;
		/// <summary>
		/// Indexed by label; entry 0 is added before labelling so label n reads entry n.
		/// </summary>
		List<Vector2> fulcrumdatails = new List<Vector2>();
		Vector3[] vertices = new Vector3[yoko * tate];
		Vector3[] bases;
		Vector3[] rels;
		/// <summary>
		/// Length of a vertex's pull; 0 marks a vertex that never moves and is skipped everywhere.
		/// </summary>
		float[] mags;
		Vector3[] lags = new Vector3[yoko * tate];
		Vector3[] lagsCopy = new Vector3[yoko * tate];
		Mesh mesh;
		Color32[] mpxls;
		int mem_w, mem_h;
		[SerializeField] int hencount;
		[SerializeField] int imax;
		public void SetData(MGBFmtManager.FaceSetTex data,bool isBack){
			if (isBack) {
				this.GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", data.backHairTex);
				morph = data.backHairMorphTex;
			} else {
				morph = data.frontHairMorphTex;
				this.GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", data.frontHairTex);
			}
			// Back hair is drawn at -800 and front hair at 800 in the same layer.
			this.GetComponent<MeshRenderer> ().sortingOrder = isBack ? -800 : 800;
			this.GetComponent<MeshRenderer> ().sortingLayerName = "Character";
			MakeMesh ();
		}
		public bool Limitter{
			set{
				morpher.limitter = value;
			}
		}
		public void CalcMesh(){
			imax = 0;
			float resetangle = this.transform.eulerAngles.z * Mathf.Deg2Rad * -masterFace.ihk;
			float reset2 = -0.025f;
			for (int j = 0; j < tate; j++) {
				for (int i = 0; i < yoko; i++) {
					int vid = j * yoko + i;
					if (mags [vid] == 0)continue;
					// imax records the largest delay index used this frame.
					imax = Mathf.Max(imax,(int)(1000*Time.deltaTime*mags [vid]));
					// Delay grows with pull and frame time; e.g. mags 0.2 at deltaTime 1/60 gives
					// 750·0.0167·0.2≈2.5, so Rel(2), and farther vertices follow older positions.
					Vector3 p = morpher.Rel ((int)(750 * Time.deltaTime * mags [vid])); // 速度の算出ありき
					// Subtracts a term scaled by rels.x that is present only while p.normalized.y
					// < 0.5.
					lags[vid] = p - Vector3.Scale(Vector3.right * 3 * Mathf.Max(0,-p.normalized.y+0.5f), rels[vid]) * 0.015f * (-masterFace.ihk);
				}
			}
			hencount = 0;
			// Four passes: self at weight 3 plus up to six neighbours; even rows take left
			// diagonals and odd rows right ones, matching the row offset. Fixed vertices are
			// skipped but still serve as neighbours.
			for (int n = 0; n < 4; n++) {
				for (int k = 0; k < yoko * tate; k++) {
					lagsCopy[k] = lags[k];
				}
				for (int j = 0; j < tate; j++) {
					for (int i = 0; i < yoko; i++) {
						int vid = j * yoko + i;
						if (mags [vid] == 0)continue;
						int sm = 3;
						Vector3 pa = lagsCopy[vid] * 3;
						if (j % 2 == 0) {
							if (i > 0) {
								sm++;
								pa += lagsCopy [vid-1];
							}
							if (i < yoko - 1) {
								sm++;
								pa += lagsCopy [vid+1];
							}
							if (j > 0) {
								sm++;
								pa += lagsCopy [vid - yoko];
							}
							if (j < tate - 1) {
								sm++;
								pa += lagsCopy [vid + yoko];
							}
							if (i > 0 && j > 0) {
								sm++;
								pa += lagsCopy [vid - yoko - 1];
							}
							if (i > 0 && j < tate - 1) {
								sm++;
								pa += lagsCopy [vid + yoko - 1];
							}
						} else {
							if (i > 0) {
								sm++;
								pa += lagsCopy [vid-1];
							}
							if (i < yoko - 1) {
								sm++;
								pa += lagsCopy [vid+1];
							}
							if (j > 0) {
								sm++;
								pa += lagsCopy [vid - yoko];
							}
							if (j < tate - 1) {
								sm++;
								pa += lagsCopy [vid + yoko];
							}
							if (i < yoko - 1 && j > 0) {
								sm++;
								pa += lagsCopy [vid - yoko+1];
							}
							if (i < yoko - 1 && j < tate - 1) {
								sm++;
								pa += lagsCopy [vid + yoko+1];
							}
						}
						lags [vid] = pa / sm;
					}
				}
			}
			for (int j = 0; j < tate; j++) {
				for (int i = 0; i < yoko; i++) {
					int vid = j * yoko + i;
					if (mags[vid] == 0f)continue;
					// Bend angle from the smoothed lag, corrected by the object's own z rotation,
					// plus two small clock-driven sways.
					float newangle = Mathf.Atan2 (lags [vid].x * -masterFace.ihk, lags [vid].y) + resetangle;
					newangle += Mathf.Sin (MGBStatics.Clock) * 4f * 3.141592f/180f*0.5f + Mathf.Sin (mags[vid]*20f+MGBStatics.Clock*2f) * 0.5f * 3.141592f/180f;
					// Rotates the rest offset by newangle in the xy plane.
					Vector3 rels2 = new Vector3(rels[vid].x * Mathf.Cos(newangle) + rels[vid].y * Mathf.Sin(newangle),rels[vid].x * -Mathf.Sin(newangle)+rels[vid].y * Mathf.Cos(newangle),0);
					// A lag length of 0.4 leaves y unchanged; longer lags stretch it.
					rels2.y *= lags [vid].magnitude / 0.4f; // 伸び
					vertices[vid] = rels2 + bases[vid];
					// Points below world y -0.5 are raised by half that depth in world space, then
					// lowered in local space by the depth divided by the x scale.
					Vector3 ves = transform.TransformPoint (vertices [vid]);
					float vesa = Mathf.Max (0,-0.5f - ves.y);
					ves.y += vesa * 0.5f;
					vertices[vid] = transform.InverseTransformPoint (ves);
					vesa /= transform.lossyScale.x;
					vertices [vid].y -= vesa;
				}
			}
			mesh.vertices = vertices;
			this.GetComponent<MeshFilter> ().mesh = mesh;
		}
		/// <summary>
		/// Flood fill of non-dark pixels with label n, kept on a stack of (i, j) pairs so a large
		/// region does not run deep recursion.
		/// </summary>
		private void FulLoops(int i,int j,int n){
			Stack<int> todo = new Stack<int> ();
			todo.Push (i); todo.Push (j);
			while (todo.Count > 0) {
				j = todo.Pop (); i = todo.Pop ();
				// Out-of-range and already labelled pixels are dropped when popped rather than
				// when pushed.
				if (i < 0 || j < 0 || i >= mem_w || j >= mem_h)continue;
				if (fulcrums [j * mem_w + i] != 0)continue;
				// Pixels with all channels under 16 are borders that stop the fill.
				if (mpxls [j * mem_w + i].r < 16 && mpxls [j * mem_w + i].g < 16 && mpxls [j * mem_w + i].b < 16) continue;
				fulcrums [j * mem_w + i] = n;
				todo.Push (i - 1); todo.Push (j);
				todo.Push (i + 1); todo.Push (j);
				todo.Push (i - 0); todo.Push (j - 1);
				todo.Push (i - 0); todo.Push (j + 1);
			}
		}




		void MakeMesh(){
			mpxls = morph.GetPixels32(); // 編集できないので

			mem_h = morph.height;
			mem_w = morph.width;
			fulcrums = new int[mem_w * mem_h];
			int fcount = 1;
			fulcrumdatails.Add (new Vector2(0.5f,10.5f));
			for (int j = mem_h-1; j > 0; j--) {
				for (int i = 0; i < mem_w; i++) {
					// Seeds are strongly green, low red and blue pixels not yet labelled, scanned
					// from the top row down to row 1; each starts a fill and stores its position
					// in 0..1 image coordinates.
					if (mpxls [j * mem_w + i].g > 240 && mpxls [j * mem_w + i].r < 32 && mpxls [j * mem_w + i].b < 32 && fulcrums [j * mem_w + i] == 0) {
						FulLoops (i, j, fcount);
						float i_ = ((float)i / mem_w);
						float j_ = ((float)j / mem_h);
						fulcrumdatails.Add (new Vector2(i_,j_));
						fcount++;
					}
				}
			}
			mesh = new Mesh();
			bases = new Vector3[yoko*tate];
			rels = new Vector3[yoko*tate];
			mags = new float[yoko*tate];
			vertices = new Vector3[yoko*tate];
			Vector2[] uv = new Vector2[yoko*tate];
			int[] triangles = new int[(yoko-1)*(tate-1)*6];
			float[] aurc = new float[yoko*tate];
			float[] aurcb = new float[yoko*tate];
			int[] aful = new int[yoko*tate];
			int[] ayrcb = new int[yoko*tate];

			// Row spacing of sqrt(3)/2; dividing by 64 puts 64 columns across one UV unit, so
			// column 65 reaches about 1.02 and is clamped when sampling.
			float hrst = Mathf.Sqrt (3f) / 2f;
			for (int j = 0; j < tate; j++) {
				for (int i = 0; i < yoko; i++) {
					int n = j * yoko + i;
					Vector2 uvp = new Vector2 (i + j % 2 * hrst / 2f,j * hrst) / 64f;
					int morphx = (int)(Mathf.Clamp(uvp.x * morph.width,0,morph.width-1));
					int morphy = (int)( Mathf.Clamp(uvp.y * morph.height,0,morph.height-1));
					// Pull amount comes from the blue channel, the label from the region under the
					// vertex.
					aurc [n] = mpxls [morphy * morph.width + morphx].b/256f;
					aful [n] = fulcrums [morphy * morph.width + morphx];
				}
			}
			// Two dilation passes take the maximum over the grid neighbours, carrying labels and
			// pull two cells past region borders; the copies keep each pass reading pre-pass
			// values.
			for (int z = 0; z < 2; z++) {
				for (int j = 0; j < tate; j++) {
					for (int i = 0; i < yoko; i++) {
						int n = j * yoko + i;
						aurcb [n] = aurc [n];
						ayrcb [n] = aful [n];
					}
				}
				for (int j = 0; j < tate; j++) {
					for (int i = 0; i < yoko; i++) {
						int n = j * yoko + i;
						if (i > 0) {
							aurc [n] = Mathf.Max (aurc [n], aurcb [n - 1]);
							aful [n] = Mathf.Max (aful [n], ayrcb [n - 1]);
						}
						if (i < yoko - 1) {
							aurc [n] = Mathf.Max (aurc [n], aurcb [n + 1]);
							aful [n] = Mathf.Max (aful [n], ayrcb [n + 1]);
						}
						if (j > 0) {
							aurc [n] = Mathf.Max (aurc [n], aurcb [n - yoko]);
							aful [n] = Mathf.Max (aful [n], ayrcb [n - yoko]);
						}
						if (j < tate - 1) {
							aurc [n] = Mathf.Max (aurc [n], aurcb [n + yoko]);
							aful [n] = Mathf.Max (aful [n], ayrcb [n + yoko]);
						}
						if (j % 2 == 0) {
							if (i > 0 && j > 0) {
								aurc [n] = Mathf.Max (aurc [n], aurcb [n - yoko - 1]);
								aful [n] = Mathf.Max (aful [n], ayrcb [n - yoko - 1]);
							}
							if (i > 0 && j < tate - 1) {
								aurc [n] = Mathf.Max (aurc [n], aurcb [n + yoko - 1]);
								aful [n] = Mathf.Max (aful [n], ayrcb [n + yoko - 1]);
							}
						} else {
							if (i < yoko - 1 && j > 0) {
								aurc [n] = Mathf.Max (aurc [n], aurcb [n - yoko + 1]);
								aful [n] = Mathf.Max (aful [n], ayrcb [n - yoko + 1]);
							}
							if (i < yoko - 1 && j < tate - 1) {
								aurc [n] = Mathf.Max (aurc [n], aurcb [n + yoko + 1]);
								aful [n] = Mathf.Max (aful [n], ayrcb [n + yoko + 1]);
							}
						}
						// Recomputed every pass, so the values from the last pass remain.
						Vector2 uvp = new Vector2 (i + j % 2 * hrst / 2f,j * hrst) / 64f;
						uv [n] = uvp;
						// E.g. pull 0.5, uv (0.2, 0.3), seed (0.4, 0.7) give base (0.3, 0.5), rels
						// (-0.1, -0.2) and mags |(-0.2, -0.2)| ≈ 0.283; bases are then shifted by
						// -0.5 to centre the mesh.
						var rrc =  Vector2.Lerp (uvp, fulcrumdatails[aful [n]], aurc [n]);
						bases [n] = rrc;
						rels [n] = new Vector3(uvp.x,uvp.y,0) - bases [n];
						bases [n] -= new Vector3 (0.5f, 0.5f);
						vertices [n] = bases [n];
						mags [n] = Vector3.Scale(new Vector3(2,1,1),rels [n]).magnitude;
					}
				}
			}
			for (int j = 0; j < tate - 1; j++) {
				for (int i = 0; i < yoko - 1; i++) {
					// Six indices per grid cell; the diagonal alternates by row parity to follow
					// the offset rows.
					int n = (j * (yoko - 1) + i) * 6;
					if (j % 2 == 0) {
						triangles [n] = j * yoko +  i;
						triangles [n+2] = j * yoko +  i+1;
						triangles [n+1] = (j+1) * yoko + i;
						triangles [n+4] = (j+1) * yoko + i;
						triangles [n+3] = j * yoko + i+1;
						triangles [n+5] = (j+1) * yoko + i+1;
					} else {
						triangles [n] = j * yoko +  i;
						triangles [n+2] = (j+1) * yoko + i+1;
						triangles [n+1] = (j+1) * yoko + i;
						triangles [n+4] = (j+1) * yoko + i+1;
						triangles [n+3] = j * yoko + i;
						triangles [n+5] = j * yoko + i+1;
					}
				}
			}
			// Vertices are filled before uv and triangles are assigned, so every triangle index
			// points at an existing vertex.
			CalcMesh ();
			mesh.uv = uv;
			mesh.triangles = triangles;
			this.GetComponent<MeshFilter> ().mesh = mesh;
		}
	}
}
