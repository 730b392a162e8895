/*
 * Builds a cloth strip of (tate+1) by (haba+1) vertices along a spine of seven points taken from
 * scene transforms, flattened to z = 0 in this object's local space. Each row sits on a
 * twice-smoothed polyline, is turned by slerped segment rotations and is widened by a knee-based
 * ratio. When front pixel data exists, CalcCylUV gives each vertex a weight from front and back
 * masks, three diffusion passes spread it, and vertices are then pushed by the interpolated
 * Morpher offsets, limited along their normal by tight. Arrays such as bases, quaList, ratioList
 * and vertices come from the base class.
 */
using UnityEngine;

namespace MGB{
	/// <summary>
	/// とりあえず何とかボーンアニメーションを簡単に自由にしたい
	/// (2015/08/02)
	/// </summary>
	public class BodyBoner : Bonear {
		[SerializeField] GetCent c1;
		[SerializeField] GetCent c2;
		[SerializeField] Transform kneeLPoint;
		[SerializeField] Transform kneeRPoint;
		[SerializeField] Transform hipPoint;
		[SerializeField] Transform centerPoint;
		[SerializeField] Transform spinePoint;
		[SerializeField] Transform neckPoint;
		[SerializeField] Transform headPoint;
		[SerializeField] Morpher testPoint;
		float _Rotate,_Center,_Ratio,_Debug1,_Open;
		/// <summary>
		/// Ascending breakpoints from 0 to 1 giving the spine parameter of each of the seven bases
		/// points, so segment i spans vdata[i] to vdata[i+1].
		/// </summary>
		float[] vdata = new float[]{0,0.2585f,0.471f,0.5585f,0.671f,0.696f,1};
		[SerializeField] int[] ccc = new int[12];
		Vector3[] rels = new Vector3[7];
		/// <summary>
		/// j is expected within 0..tate; e.g. tate=100, j=30 gives 0.3, which falls in segment 1
		/// (0.2585..0.471), so d=(0.3-0.2585)/0.2125≈0.195 and the result is 19.5% of the way from
		/// bases[1] to bases[2].
		/// </summary>
		Vector3 GetBS(float j){
			int i = 0;
			for(;i<6;i++)if(j/tate<=vdata[i+1])break;
			float d = (j/tate-vdata[i]) / (vdata[i+1] - vdata[i]);
			return Vector3.Lerp(bases[i], bases[i+1], d);
		}
		protected override void CalcVertices(MGBClothMethod src){
			// ボーンの配置( bases[0-6] )
			bases[0] = c2.transform.position;
			bases[1] = c1.transform.position;
			bases[2] = hipPoint.position;
			bases[3] = centerPoint.position;
			bases[4] = spinePoint.position;
			bases[5] = neckPoint.position;
			bases[6] = headPoint.position;

			// Each point's current Morpher offset; these are interpolated per row later and drive
			// the final displacement.
			rels[0] = c2.GetComponent<Morpher> ().Rel (0);
			rels[1] = c1.GetComponent<Morpher> ().Rel (0);
			rels[2] = hipPoint.GetComponent<Morpher> ().Rel (0);
			rels[3] = centerPoint.GetComponent<Morpher> ().Rel (0);
			rels[4] = spinePoint.GetComponent<Morpher> ().Rel (0);
			rels[5] = neckPoint.GetComponent<Morpher> ().Rel (0);
			rels[6] = headPoint.GetComponent<Morpher> ().Rel (0);

			// Without useSpace, bases[0] is extrapolated half a unit beyond bases[1], continuing
			// the direction away from bases[2].
			if (src.useSpace) {
				// 切り裂きが有効の場合、ボーンを必ず空間ボーンにつける
				bases [0] = c2.backPos;
				bases [1] = c1.backPos;
			} else {
				// 切り裂きが有効でない、かつ空間ボーンの位置がおかしい場合
				bases [0] = bases [1] + (bases [1] - bases [2]).normalized / 2f;
			}

			// All later angles and offsets assume this flattened local plane, so this must come
			// before the LookRotation step.
			for (int i = 0; i < 7; i++) {
				// ワールドスペースからローカルスペースへ座標を正規化
				bases [i] = transform.InverseTransformPoint (bases [i]);
				bases[i].z = 0f;
			}

			for (int i = 0; i < 7; i++) {
				// 特定のベクトルへむけた回転を求める
				// あとで内挿するので前後のを取ってきておく
				quaList [i] = Quaternion.LookRotation (bases[Mathf.Min(6,i+1)] - bases[Mathf.Max(0,i-1)]);

				ratioList [i] = 1f;
				if (i < 2) {
					// 足がつぶれる・伸びるあれ
					ratioList [i] = Mathf.Max ((kneeLPoint.position - kneeRPoint.position).magnitude / 0.25f, 1f);
				}
			}

			/// 点の操作
			if (src.pxlFront != null) {
				// When pxlFront is null these fields keep their earlier values; CalcCylUV reads
				// them.
				_Open = src.morphSrc.GetFloat ("_Open");
				_Rotate = src.morphSrc.GetFloat ("_Rotate");
				_Center = src.morphSrc.GetFloat ("_Center");
				_Ratio = src.morphSrc.GetFloat ("_Ratio");
				_Debug1 = src.morphSrc.GetFloat ("_Debug1");
			}
			Vector3[] rowRels = new Vector3[tate + 1];
			Vector3[] spine = new Vector3[tate + 1];
			Vector3[] spineCopy = new Vector3[tate + 1];
			// spine[i] samples the raw polyline at tate+1 even steps through GetBS.
			for (int i = 0; i <= tate; i++) {
				// 交点が含まれる線分多すぎね?(2015/08/06)
				int j = 0;
				var debug_ip = (float)i / tate/2;
				var debug_ipa = (float)Mathf.Max(0,i-1) / tate/2;
				var debug_ipb = (float)Mathf.Min(tate,i+1) / tate/2;
				for (; j < 2; j++)if (debug_ip <= vdata[j + 1])break;
				float v = (debug_ip- vdata[j]) / (vdata[j + 1] - vdata[j]);
				var bv = GetBS(i);
				spine [i] = bv;
			}
			// Two passes of a 1/4, 1/2, 1/4 kernel; spineCopy keeps each pass reading pre-pass
			// values, and the end points reuse themselves as the missing neighbour.
			for (int j = 0; j < 2; j++) {
				for (int i = 0; i <= tate; i++) {
					spineCopy [i] = spine [i];
				}
				for (int i = 0; i <= tate; i++) {
					spine [i] = spineCopy [i] * 0.5f + spineCopy [i==0?0:i-1] * 0.25f + spineCopy [i==tate?tate:i+1] * 0.25f;
				}
			}
			for (int i = 0; i <= tate; i++) {
				int j = 0;
				float z = (float)i / tate;
				// Finds the row's segment from the same breakpoints to blend rotation, width ratio
				// and Morpher offset.
				for (; j < 6; j++)if (z <= vdata [j + 1])break;
				float v = (z - vdata [j]) / (vdata [j + 1] - vdata [j]);
				Vector3 bv = spine [i];
				Quaternion q = Quaternion.Slerp (quaList [j], quaList [j + 1], v);
				float ratio = Mathf.Lerp (ratioList [j], ratioList [j + 1], v);
				rowRels [i] = Vector3.Lerp (rels[j], rels[j + 1], v);
				// Segment direction turned 90 degrees about z and scaled by -ratio, giving the
				// full width vector of the row.
				Vector3 gv = Quaternion.AngleAxis (90f, Vector3.forward) * q * Vector3.forward * -ratio;
				for (int k = 0; k <= haba; k++) {
					// Columns spread evenly from -gv/2 to +gv/2 around the spine point; with
					// haba=4, k=0 gives -0.5gv, k=2 the centre and k=4 +0.5gv.
					vertices [i * (haba + 1) + k] = gv * (k - haba / 2f) / haba + (bv);
					// Outward direction of the column offset; at the centre column and at k=haba
					// it becomes the zero vector, so the normal limit below has no effect there.
					nm [i * (haba + 1) + k] = ((gv * (k - haba / 2f) / haba).normalized * (Mathf.Abs(k-haba)*1f/haba)).normalized;
					// u runs only from 0.25 to 0.75 across the strip, v is the row fraction.
					uv [i * (haba + 1) + k] = new Vector2 ((k) / (haba * 2f) + 0.25f, (float)i / tate);
					// Red channel of the row's wcs entry minus twice the column's distance from
					// centre, floored at 0; e.g. r=0.8 at an edge column (distance 0.5) gives 0.
					tight[i * (haba + 1) + k] = Mathf.Max(0,src.wcs[Mathf.Min(src.wcs.Length-1,(int)(src.wcs.Length*((float)i / tate)))].r - 2 * (Mathf.Abs (k-haba/2f)/haba));
					if (src.pxlFront != null && src.pxlFront.Length > 0) {
						float cod = CalcCylUV (uv [i * (haba + 1) + k],src);
						uL[i * (haba + 1) + k] = cod;
					}
					colors[i * (haba + 1) + k] = new Color (1f, 0f, 0f, 0f);
				}
			}
			// Without front pixels the strip keeps its shape: no weight diffusion and no
			// displacement.
			if (src.pxlFront == null || src.pxlFront.Length == 0) {
				return;
			}
			// Three passes; a negative cell takes the largest neighbour, so weight grows into
			// empty cells one step per pass, while a non-negative cell averages itself at weight 4
			// with clamped non-negative neighbours, e.g. 1 with neighbours 0.5 and 0 gives
			// (4+0.5+0)/6=0.75.
			for (int k = 0; k < 3; k++) {
				ccc [k] = 0;
				for (int i = 0; i <= tate; i++) {
					for (int j = 0; j <= haba; j++) {
						int n = i * (haba + 1) + j;
						uLp [n] = uL [n];
					}
				}
				for (int i = 0; i <= tate; i++) {
					for (int j = 0; j <= haba; j++) {
						int n = i * (haba + 1) + j;
						uL [n] = uLp [n];
						if (uL [n] < 0) {
							if(j>0)uL [n] = Mathf.Max(uL[n],uLp [n-1]);
							if(j<haba)uL [n] = Mathf.Max(uL[n],uLp [n+1]);
							if(i>0)uL [n] = Mathf.Max(uL[n],uLp [n-haba-1]);
							if(i<tate)uL [n] = Mathf.Max(uL[n],uLp [n+haba+1]);
						} else {
							int cc = 4;
							uL [n] = uLp [n]*4;
							if (j>0 && uLp [n-1] >= 0) {
								cc++;
								uL [n] += Mathf.Clamp01 (uLp [n - 1]);
							}
							if (j<haba && uLp [n+1] >= 0) {
								cc++;
								uL [n] += Mathf.Clamp01 (uLp [n + 1]);
							}
							if (i>0 && uLp [n - haba - 1] >= 0) {
								cc++;
								uL [n] += Mathf.Clamp01 (uLp [n - haba - 1]);
							}
							if (i<tate && uLp [n + haba + 1] >= 0) {
								cc++;
								uL [n] += Mathf.Clamp01 (uLp [n + haba + 1]);
							}
							uL [n] = uL [n] / cc;
						}
					}
				}
			}
			int cnt = 0;
			for (int i = 0; i <= tate; i++) {
				for (int j = 0; j <= haba; j++) {
					int n = i * (haba + 1) + j;

					// Cells still negative after diffusion stay undisplaced.
					if (uL [n] < 0f)continue;
					// Offset is the negated row Morpher offset with y shifted and shrunk, x
					// clamped to ±0.55 and a small clock-driven sway varying with u, all scaled by
					// the weight.
					Vector3 dz = -rowRels[i];
					dz.y = (dz.y+0.15f)/1.5f;
					dz.x = Mathf.Clamp(dz.x,-0.55f,0.55f);
					dz.x+= Mathf.Sin(MGBStatics.Clock*1f + uv[n].x*60f)*0.02f;
					dz *= uL [n];
					float dt = Vector3.Dot (nm [n], dz);
					// If dz goes inward along the normal by more than tight, the excess is removed
					// so the dot product equals exactly -tight.
					if (dt < -tight[n]) {
						dz = dz - nm [n] * (dt+tight[n]);
					}
					vertices [n] += dz;
				}
			}
		}
		/// <summary>
		/// Returns -1 when the row width is under 0.01 or the ray misses the unit circle; otherwise
		/// the sum of a back and a front mask sample, each faded out near the edges of its half.
		/// </summary>
		private float CalcCylUV(Vector2 uv,MGBClothMethod src){

			int orig_face = 0; // 0=normal(face pass with human), 1= mirror(face pass against human)

			// ねんどろエンジン！
			Vector2 cuv = uv;
			cuv.x -= _Center;
			float prelr = 0;
			// ベクトルを決定する
			var ccb = src.wcs[Mathf.Min(src.wcs.Length-1,(int)(uv.y*src.wcs.Length))];
			var ccb2 = src.wcs2[Mathf.Min(src.wcs2.Length-1,(int)(uv.y*src.wcs2.Length))];
			// Widening factor for this row from the wcs2 green channel and _Open.
			float ccbz = 1+2*_Open*ccb2.g;
			float offsx = cuv.x*2;
			var cwax = (1f * ccbz);
			var cway = (0f * ccbz);
			var cway2 = cway;
			var cwax2 = cwax;
			var cwa = -_Rotate*3.1415f;
			// Changes the field _Rotate itself so cwax cannot approach zero before the division
			// below; the change lasts until CalcVertices reads the material again.
			if (Mathf.Abs (Mathf.Cos (cwa)) < 0.01f) {
				_Rotate += 0.01f;
				cwa = -_Rotate*3.1415f;
			}
			// Rotates (cwax2, cway2) by cwa; since cway2 is 0 this is (cos, sin) times ccbz.
			cwax = Mathf.Cos (cwa) * (cwax2) - Mathf.Sin(cwa) * (cway2);
			cway = Mathf.Sin (cwa) * (cwax2) + Mathf.Cos(cwa) * (cway2);
			cway *= ccb.g/ccb.r*(_Ratio);
			offsx += cwax * (ccb.b - _Center);
			offsx += cway * (ccb.a - 0.5f);
			if (ccb.r < 0.01f)return -1f;
			cwax *= ccb.r;
			cway *= ccb.r;
			// Solves the line x = a·y + b against the unit circle x²+y²=1: (1+a²)y² + 2aby + b² -
			// 1 = 0, so y = -aa ± sqrt(aa² - bb); dd < 0 means no intersection.
			var a = -cway/cwax;
			var b = offsx / cwax;
			var aa = 2 * a * b / (1 + a * a) * 0.5f;
			var bb = (b * b - 1) / (1 + a * a);
			var cc = -aa;
			var dd = aa * aa - bb;
			if (dd < 0)return -1;
			var yya = cc + Mathf.Sqrt (dd);
			var xxa = yya * a + b;
			var yyb = cc - Mathf.Sqrt (dd);
			var xxb = yyb * a + b;
			var ca = -Mathf.Atan2 (yya, xxa);
			// The second root is used when exactly one of orig_face == 1 and |_Rotate - 1| > 0.5
			// holds.
			if (orig_face == 1 ^ Mathf.Abs (_Rotate - 1f) > 0.5f) {
				ca = -Mathf.Atan2 (yyb, xxb);
			}
			ca /= 3.14f;
			prelr = ca - Mathf.Sin (ca * 3.1416f * 2) * 0.001f*_Debug1;
			// Wraps the angle fraction into [0, 2).
			prelr = Mathf.Repeat (prelr + 200f, 2f);

			// まず軸上下の裏表を抜く
			float alpha1 = 0f; // from back (front-camera)
			float alpha2 = 0f; // from front (back-camera)

			// Shifted by 1 so the back half is centred; omes2 is 1 while |omesm| ≤ 0.475 and falls
			// to 0 at 0.5, e.g. prelrtmp 0.5 gives 1 and 1.0 gives 0.5.
			float prelrtmp = prelr;
			prelrtmp += 1;
			if (prelrtmp > 1.5f)prelrtmp-=2;
			float omesm = ((prelrtmp) - 0.5f);
			omesm*= 0.975f;
			float omes2 = Mathf.Clamp01 ((1f - Mathf.Abs(omesm)*2 ) * 20);
			omesm+=0.500f;
			float os = ccb.r;
			Vector2 vbuv = uv;
			// Back image is sampled mirrored: a column of width ccb.r around ccb.b, flipped by 1 -
			// x.
			vbuv.x = 1f-(ccb.b -omesm*os + os*0.5f);
			// Row-major index with the row capped at the last row and the column clamped into the
			// image.
			int vbp = src.pxlBW * Mathf.Min (((int)(src.pxlBH * vbuv.y)), src.pxlBH - 1) + Mathf.Clamp (((int)(src.pxlBW * vbuv.x)), 0, src.pxlBW - 1);
			alpha1 = src.pxlBack [vbp] * omes2;

			float prelrtmp2 = prelr;
			if (prelrtmp2 > 1.5f)prelrtmp2-=2.0f;
			float omem = ((prelrtmp2) - 0.5f);
			omem*= 0.975f;
			float omes = Mathf.Clamp01 ((1f - Mathf.Abs(omem)*2 ) * 20);
			omem+=0.500f;
			float os2 = ccb.r;
			Vector2 vfuv = uv;
			// Front sample uses the same mapping without the mirror.
			vfuv.x = ccb.b + omem*os2 - os2*0.5f;
			int vfp = src.pxlFW * Mathf.Min (((int)(src.pxlFH * vfuv.y)), src.pxlFH - 1) + Mathf.Clamp (((int)(src.pxlFW * vfuv.x)), 0, src.pxlFW - 1);
			alpha2 = src.pxlFront [vfp] * omes;
			return alpha1 + alpha2;
		}
	}
}
