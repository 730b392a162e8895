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
			int vInv;
			float center = SimpleMGB.CalcWidthMap(widthMap, sideMap, pattern, out vInv, out wcs, out wcs2);
			morphSrc = mat;
			mat.SetTexture("_FrontTex", front);
			mat.SetTexture("_BackTex", back);
			mat.SetFloat("_Center", center);
			mat.SetTexture("_WidthMap", Map(wcs));
			mat.SetTexture("_OpenMap", Map(wcs2));
			mat.SetFloat("_Ratio", 1f);
			mat.SetInt("_Rank", data.depth);
			mat.SetInt("_VINV", vInv);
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
	}
}
