/*
 * Builds the same 11 by 11 grid mesh for an outer and an inner renderer and sets up both materials
 * from front and back textures and a width map. The row scan lives in the static CalcWidthMap,
 * which fills the width and open colour arrays and returns the centre. The instance CalcWidthMap
 * turns those arrays into one-pixel-wide textures and writes them, with sorting and rank, to both
 * materials. MainMethod reshapes the grid through CalcMesh every 0.1 seconds.
 */
using MGB;
using System.Collections;
using UnityEngine;

public class SimpleMGB : MonoBehaviour
{
	private void Start()
	{
		// MakeMesh must come first because it creates m and the triangles; CalcMesh only changes
		// positions.
		MakeMesh();
		CalcWidthMap();
	}

	/// <summary>
	/// Offsets each rest point ((j - 5) * 0.1, (i - 5) * 0.1) by two waves: a horizontal wave of
	/// amplitude 0.005 that varies by column, and a vertical wave of 0.01 that varies by row. At
	/// Time.time 0, point i 0, j 0 moves to (-0.495, -0.5, 0).
	/// </summary>
	private void CalcMesh()
	{
		for (int i = 0; i <= 10; i++)
		{
			int j = 0;
			while (j <= 10)
			{
				int index = i * 11 + j;
				vertices[index] = new Vector3(j - 5, i - 5, 0f) * 0.1f + Vector3.right * Mathf.Cos((j * 0.1f + Time.time * 0.5f) * Mathf.PI) * 0.005f + Vector3.up * Mathf.Sin((i * 0.1f + Time.time) * Mathf.PI) * 0.01f;
				j++;
			}
		}
		m.vertices = vertices;
		outerRenderer.gameObject.GetComponent<MeshFilter>().mesh = m;
		innerRenderer.gameObject.GetComponent<MeshFilter>().mesh = m;
	}

	/// <summary>
	/// Both filters share one mesh: 121 vertices at index i * 11 + j, UVs from 0 to 1 in steps of
	/// 0.1, and 600 indices for 100 cells of two triangles each. Cell 0, 0 gives (0, 1, 11) and
	/// (11, 1, 12).
	/// </summary>
	private void MakeMesh()
	{
		m = new Mesh();
		Vector2[] uvs = new Vector2[121];
		int[] triangles = new int[600];
		for (int i = 0; i <= 10; i++)
		{
			int j = 0;
			while (j <= 10)
			{
				int index = i * 11 + j;
				vertices[index] = new Vector3(j - 5, i - 5, 0f) * 0.1f;
				uvs[index] = new Vector3(j, i, 0f) * 0.1f;
				j++;
			}
		}
		for (int i = 0; i < 10; i++)
		{
			int j = 0;
			while (j < 10)
			{
				// Cells are numbered with a row stride of 10, vertices with the grid's 11.
				int baseIndex = 6 * (i * 10 + j);
				triangles[baseIndex] = i * 11 + j;
				triangles[baseIndex + 1] = i * 11 + (j + 1);
				triangles[baseIndex + 2] = (i + 1) * 11 + j;
				triangles[baseIndex + 3] = (i + 1) * 11 + j;
				triangles[baseIndex + 4] = i * 11 + (j + 1);
				triangles[baseIndex + 5] = (i + 1) * 11 + j + 1;
				j++;
			}
		}
		m.vertices = vertices;
		m.uv = uvs;
		m.triangles = triangles;
		outerRenderer.gameObject.GetComponent<MeshFilter>().mesh = m;
		innerRenderer.gameObject.GetComponent<MeshFilter>().mesh = m;
	}

	/// <summary>
	/// Waits 0.1 seconds before every pass, then writes 0.25 to _Rotate and reshapes the grid.
	/// </summary>
	private IEnumerator MainMethod()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.1f);
			float _Rotate = Time.time * 45f;
			float _R = _Rotate / -180f;
			while (_R < 0f)
			{
				_R += 2f;
			}
			while (_R > 2f)
			{
				_R -= 2f;
			}
			Called(0.25f);
			CalcMesh();
		}
	}

	/// <summary>
	/// Renderer.material gives each renderer its own material instance, so both renderers must be
	/// set.
	/// </summary>
	public void Called(float _R)
	{
		innerRenderer.material.SetFloat("_Rotate", _R);
		outerRenderer.material.SetFloat("_Rotate", _R);
	}

	public CylPattern Pattern => pattern;

	private void CalcWidthMap()
	{
		int vInv;
		float center = CalcWidthMap(widthMapSrc, sideMapSrc, pattern, out vInv, out wcs, out wcs2);
		// Each texture is one pixel wide with one row per source row, which matches the
		// height-long wcs and wcs2 that SetPixels expects.
		Texture2D widthMap = new Texture2D(1, widthMapSrc.height);
		Texture2D openMap = new Texture2D(1, widthMapSrc.height);
		float _Ratio = 1f;
		widthMap.SetPixels(wcs);
		widthMap.Apply();
		openMap.SetPixels(wcs2);
		openMap.Apply();
		// With the default depth of 10, the outer mesh sorts at 30 and the inner at 10; _Rank gets
		// depth and its negation.
		outerRenderer.sortingOrder = depth + 20;
		innerRenderer.sortingOrder = -depth + 20;
		outerRenderer.material.SetTexture("_FrontTex", front);
		innerRenderer.material.SetTexture("_FrontTex", front);
		outerRenderer.material.SetTexture("_BackTex", back);
		innerRenderer.material.SetTexture("_BackTex", back);
		outerRenderer.material.SetFloat("_Center", center);
		innerRenderer.material.SetFloat("_Center", center);
		outerRenderer.material.SetTexture("_WidthMap", widthMap);
		innerRenderer.material.SetTexture("_WidthMap", widthMap);
		outerRenderer.material.SetTexture("_OpenMap", openMap);
		innerRenderer.material.SetTexture("_OpenMap", openMap);
		outerRenderer.material.SetFloat("_Ratio", _Ratio);
		innerRenderer.material.SetFloat("_Ratio", _Ratio);
		outerRenderer.material.SetInt("_Rank", depth);
		innerRenderer.material.SetInt("_Rank", -depth);
		outerRenderer.material.SetInt("_VINV", vInv);
		innerRenderer.material.SetInt("_VINV", vInv);
	}

	/// <summary>
	/// The width and open maps' rows from a width picture and an optional side picture; returns the
	/// cylinder's centre. MGB's cloth reads its maps by the same rule.
	/// </summary>
	public static float CalcWidthMap(Texture2D widthMapSrc, Texture2D sideMapSrc, CylPattern pattern, out int vInv, out Color[] wcs, out Color[] wcs2)
	{
		Color[] pixels = widthMapSrc.GetPixels();
		Color[] sidePixels = null;
		// vInv is 1 only for RightArm. center is 0.65 for arms, 0.45 for LeftLeg, 0.55 for
		// RightLeg and 0.5 otherwise.
		vInv = 0;
		int width = widthMapSrc.width;
		int height = widthMapSrc.height;
		float center = 0.5f;
		bool isArm = false;
		switch (pattern)
		{
			case CylPattern.LeftArm:
				center = 0.65f;
				isArm = true;
				break;
			case CylPattern.RightArm:
				center = 0.65f;
				isArm = true;
				vInv = 1;
				break;
			case CylPattern.LeftLeg:
				center = 0.45f;
				break;
			case CylPattern.RightLeg:
				center = 0.55f;
				break;
		}
		wcs = new Color[height];
		wcs2 = new Color[height];
		if (sideMapSrc != null)
		{
			sidePixels = sideMapSrc.GetPixels();
		}
		// Arm rows are skipped and keep the default colour.
		if (!isArm)
		{
			for (int j = 0; j < height; j++)
			{
				int left = width / 2;
				int right = width / 2;
				int sideLeft = width / 2;
				int sideRight = width / 2;
				// RightLeg starts the left scan at the middle, and LeftLeg starts the right scan
				// there. If no pixel passes 0.5 alpha, both ends stay at width / 2 and r is -0.01.
				// For width 100 with pixels opaque from 20 to 79, the span is 59, r is 0.58 and b
				// is 0.495.
				for (int k = ((pattern == CylPattern.RightLeg) ? (width / 2) : 0); k < width; k++)
				{
					if (pixels[j * width + k].a > 0.5f)
					{
						left = k;
						break;
					}
				}
				for (int l = (CylPattern.LeftLeg == pattern) ? (width / 2) : (width - 1); l >= 0; l--)
				{
					if (pixels[j * width + l].a > 0.5f)
					{
						right = l;
						break;
					}
				}
				int span = Mathf.Abs(left - right);
				wcs[j].r = span / (float)width - 0.01f;
				wcs[j].b = (left + right) / 2f / width;
				if (sideMapSrc != null)
				{
					// sidePixels is indexed with widthMapSrc's width, so sideMapSrc must have the
					// same size.
					for (int m = 0; m < width; m++)
					{
						if (sidePixels[j * width + m].a > 0.5f)
						{
							sideLeft = m;
							break;
						}
					}
					for (int n = width - 1; n >= 0; n--)
					{
						if (sidePixels[j * width + n].a > 0.5f)
						{
							sideRight = n;
							break;
						}
					}
					int sideSpan = Mathf.Abs(sideLeft - sideRight);
					wcs[j].g = sideSpan / (float)width - 0.01f;
					wcs[j].a = (sideLeft + sideRight) / 2f / width;
				}
				else
				{
					// Without a side picture, g copies r (three quarters of it for Body) and a is
					// centred at 0.5.
					wcs[j].g = wcs[j].r * ((pattern != CylPattern.Body) ? 1f : 0.75f);
					wcs[j].a = 0.5f;
				}
			}
		}
		return center;
	}

	private Mesh m;

	[SerializeField]
	private CylPattern pattern;

	[SerializeField]
	private Texture2D front;

	[SerializeField]
	private Texture2D back;

	[SerializeField]
	private Texture2D widthMapSrc;

	[SerializeField]
	private Texture2D sideMapSrc;

	[SerializeField]
	private Renderer outerRenderer;

	[SerializeField]
	private Renderer innerRenderer;

	private Color[] wcs;

	private Color[] wcs2;

	private Vector3[] vertices = new Vector3[121];

	[SerializeField]
	private int depth = 10;
}
