using UnityEngine;

namespace MGB{
	/// <summary>
	/// One clothes entry made ready for the bones: the alpha of its morph pictures, its width and
	/// open maps, and the material whose settings the cloth reads.
	/// </summary>
	public class MGBClothMethod{
		public bool useSpace;
		public float[] pxlFront, pxlBack;
		public int pxlFW, pxlFH, pxlBW, pxlBH;
		public Color[] wcs, wcs2;
		public Material morphSrc;

		public MGBClothMethod(MGBClothes data, Texture2D front, Texture2D back, Texture2D morphFront, Texture2D morphBack, Texture2D widthMap, Texture2D sideMap, Material mat){
			useSpace = data.useSpaceBone;
			pxlFront = Alphas(morphFront);
			pxlFW = morphFront.width;
			pxlFH = morphFront.height;
			pxlBack = Alphas(morphBack);
			pxlBW = morphBack.width;
			pxlBH = morphBack.height;
			CylPattern pattern = (CylPattern)data.pattern;
			float center = CalcWidthMap(widthMap, sideMap, pattern);
			morphSrc = mat;
			mat.SetTexture("_FrontTex", front);
			mat.SetTexture("_BackTex", back);
			mat.SetFloat("_Center", center);
			mat.SetTexture("_WidthMap", Map(wcs));
			mat.SetTexture("_OpenMap", Map(wcs2));
			mat.SetFloat("_Ratio", 1f);
			mat.SetInt("_Rank", data.depth);
			mat.SetInt("_VINV", pattern == CylPattern.RightArm ? 1 : 0);
		}

		static Texture2D Map(Color[] c){
			Texture2D t = new Texture2D(1, c.Length);
			t.SetPixels(c);
			t.Apply();
			return t;
		}

		static float[] Alphas(Texture2D tex){
			Color[] c = tex.GetPixels();
			float[] a = new float[c.Length];
			for (int i = 0; i < c.Length; i++) a[i] = c[i].a;
			return a;
		}

		/// <summary>
		/// SimpleMGB.CalcWidthMap's rule (SimpleMGB keeps it private and runs it once on its own
		/// inspector textures, so it is repeated here): per row, r is the opaque span's share of the
		/// width less 0.01 and b its middle; g and a the same from the side map, or r scaled and 0.5
		/// without one. Arms keep every row at zero. Returns the cylinder's centre.
		/// </summary>
		float CalcWidthMap(Texture2D widthMapSrc, Texture2D sideMapSrc, CylPattern pattern){
			Color[] pixels = widthMapSrc.GetPixels();
			Color[] sidePixels = sideMapSrc != null ? sideMapSrc.GetPixels() : null;
			int width = widthMapSrc.width;
			int height = widthMapSrc.height;
			float center = 0.5f;
			bool isArm = pattern == CylPattern.LeftArm || pattern == CylPattern.RightArm;
			if (isArm) center = 0.65f;
			if (pattern == CylPattern.LeftLeg) center = 0.45f;
			if (pattern == CylPattern.RightLeg) center = 0.55f;
			wcs = new Color[height];
			wcs2 = new Color[height];
			if (isArm) return center;
			for (int j = 0; j < height; j++) {
				int left = width / 2, right = width / 2, sideLeft = width / 2, sideRight = width / 2;
				for (int k = pattern == CylPattern.RightLeg ? width / 2 : 0; k < width; k++) {
					if (pixels[j * width + k].a > 0.5f) { left = k; break; }
				}
				for (int k = pattern == CylPattern.LeftLeg ? width / 2 : width - 1; k >= 0; k--) {
					if (pixels[j * width + k].a > 0.5f) { right = k; break; }
				}
				wcs[j].r = Mathf.Abs(left - right) / (float)width - 0.01f;
				wcs[j].b = (left + right) / 2f / width;
				if (sidePixels != null) {
					for (int k = 0; k < width; k++) {
						if (sidePixels[j * width + k].a > 0.5f) { sideLeft = k; break; }
					}
					for (int k = width - 1; k >= 0; k--) {
						if (sidePixels[j * width + k].a > 0.5f) { sideRight = k; break; }
					}
					wcs[j].g = Mathf.Abs(sideLeft - sideRight) / (float)width - 0.01f;
					wcs[j].a = (sideLeft + sideRight) / 2f / width;
				} else {
					wcs[j].g = wcs[j].r * (pattern != CylPattern.Body ? 1f : 0.75f);
					wcs[j].a = 0.5f;
				}
			}
			return center;
		}
	}
}
