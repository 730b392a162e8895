/*
 * Builds an 11 by 11 grid mesh shared by an outer and an inner renderer, and feeds both materials
 * textures, a centre, sorting data and a width map scanned from widthMapSrc. Start creates the
 * mesh, then starts a loop that every 0.1 seconds reshapes the grid with small waves and sets
 * _Rotate, then sets up the materials. The vertices array and mesh m are shared state: MakeMesh
 * sets the triangles once, and CalcMesh only moves positions.
 */
using MGB;
using System.Collections;
using UnityEngine;

public class Lycorita : MonoBehaviour
{
	private void Start()
	{
		MakeMesh();
		// The loop yields before doing any work, so CalcWidthMap has set up the materials before
		// the first reshape.
		StartCoroutine(MainMethod());
		CalcWidthMap();
	}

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
			Called(-0.25f);
			CalcMesh();
			lll.transform.localEulerAngles = new Vector3(0f, (transform.lossyScale.x > 0f) ? 15 : 15, 0f);
		}
	}

	/// <summary>
	/// Offsets each rest point ((j - 5) * 0.1, (i - 5) * 0.1), which spans -0.5 to 0.5, by two
	/// waves: a horizontal wave of amplitude 0.005 phased along the diagonal i + j, and a vertical
	/// wave of 0.0025 phased by row. At Time.time 0, point i 0, j 0 lands at (-0.495, -0.5, 0).
	/// </summary>
	private void CalcMesh()
	{
		for (int i = 0; i <= 10; i++)
		{
			int j = 0;
			while (j <= 10)
			{
				int index = i * 11 + j;
				vertices[index] = new Vector3(j - 5, i - 5, 0f) * 0.1f + Vector3.right * Mathf.Cos(((i + j) * 0.2f + Time.time * 1f) * Mathf.PI) * 0.005f + Vector3.up * Mathf.Sin((i * 0.25f + Time.time) * Mathf.PI) * 0.0025f;
				j++;
			}
		}
		m.vertices = vertices;
		outerRenderer.gameObject.GetComponent<MeshFilter>().mesh = m;
		innerRenderer.gameObject.GetComponent<MeshFilter>().mesh = m;
		// visual bobs by up to 0.01 and repeats about every 3 seconds (2 / 0.67).
		visual.transform.localPosition = Vector3.up * Mathf.Sin(0.67f * Time.time * Mathf.PI) * 0.01f;
	}

	/// <summary>
	/// Creates 121 vertices at index i * 11 + j, UVs from 0 to 1 in steps of 0.1, and 600 indices
	/// for 100 cells of two triangles each. Cell 0, 0 gives (0, 1, 11) and (11, 1, 12).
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
	/// Renderer.material gives each renderer its own material instance, so both renderers are set.
	/// </summary>
	public void Called(float _R)
	{
		innerRenderer.material.SetFloat("_Rotate", _R);
		outerRenderer.material.SetFloat("_Rotate", _R);
	}

	public CylPattern Pattern => pattern;

	/// <summary>
	/// Turns each row of widthMapSrc into one colour of a one-pixel-wide texture. Arm patterns skip
	/// the scan and leave every row at the default colour, and vInv is 1 only for RightArm.
	/// </summary>
	private void CalcWidthMap()
	{
		Color[] pixels = widthMapSrc.GetPixels();
		Color[] sidePixels = null;
		int vInv = 0;
		int width = widthMapSrc.width;
		int height = widthMapSrc.height;
		Texture2D widthMap = new Texture2D(1, height);
		Texture2D openMap = new Texture2D(1, height);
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
		if (!isArm)
		{
			for (int j = 0; j < height; j++)
			{
				int left = width / 2;
				int right = width / 2;
				int sideLeft = width / 2;
				int sideRight = width / 2;
				// r is the opaque span as a share of the width, minus 0.01, and b is the span's
				// midpoint as a share of the width. For width 100 with pixels opaque from 20 to
				// 79, r is 0.58 and b is 0.495. A row with nothing above 0.5 alpha keeps both ends
				// at width / 2, so its r is -0.01.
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
					// Without a side picture, g copies r (three quarters of it for Body) and a
					// sits at 0.5.
					wcs[j].g = wcs[j].r * ((pattern != CylPattern.Body) ? 1f : 0.75f);
					wcs[j].a = 0.5f;
				}
			}
		}
		float _Ratio = 1f;
		widthMap.SetPixels(wcs);
		widthMap.Apply();
		openMap.SetPixels(wcs2);
		openMap.Apply();
		eye.sortingOrder = 20;
		dark.sortingOrder = 20;
		tb2.sortingOrder = 20;
		tb1.sortingOrder = 20;
		tb3.sortingOrder = 20;
		// With the default depth of 10, the outer mesh sorts at 30 and the inner at 10, on either
		// side of the eye, dark and tb renderers at 20.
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

	[SerializeField]
	private Transform lll;

	private Mesh m;

	[SerializeField]
	private GameObject visual;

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

	[SerializeField]
	private Renderer eye;

	[SerializeField]
	private Renderer dark;

	[SerializeField]
	private Renderer tb1;

	[SerializeField]
	private Renderer tb2;

	[SerializeField]
	private Renderer tb3;

	private Vector3[] vertices = new Vector3[121];

	[SerializeField]
	private int depth = 10;
}
