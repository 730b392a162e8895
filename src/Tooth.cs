/*
 * Builds a curved 13 by 13 vertex patch once at start as this object's mesh, and puts its world
 * rotation back as it was.
 */
using UnityEngine;

public class Tooth : MonoBehaviour
{
	private void Start()
	{
		Vector3 eulerAngles = transform.eulerAngles;
		Mesh mesh = new Mesh();
		Vector3[] meshVertices = new Vector3[169];
		Vector2[] uvs = new Vector2[169];
		int[] triangles = new int[864];
		for (int i = 0; i <= 12; i++)
		{
			for (int j = 0; j <= 12; j++)
			{
				int index = j * 13 + i;
				Vector3 vector = Vector3.up * (Mathf.Sqrt(3f) / 2f);
				// Each point starts 0.866 up and turns about (1, 0, 1) by (i - 6) * 9.5 degrees,
				// from -57 to 57. The turn across j is scaled by sin(15i degrees), so the i 0 and
				// i 12 edges narrow to a tenth.
				vector = Quaternion.AngleAxis((i - 6) * 9.5f, new Vector3(1f, 0f, 1f)) * vector;
				vector = Quaternion.AngleAxis((j - 6) * 6 * (Mathf.Sin(i * 15 * Mathf.Deg2Rad) * 0.9f + 0.1f), new Vector3(1f, 0f, -1f)) * vector;
				float taper = (j - 6) / 6f * Mathf.Sin(i * 15 * Mathf.Deg2Rad);
				// At i 6 with j 0 or 12, the taper term is ±1, which shrinks the point to 0.75 of
				// its length.
				vector *= 1f - taper * taper * taper * taper * 0.25f;
				meshVertices[index] = vector;
				// v runs from 0.1 to 0.9 at i 6 and sits at 0.5 on both end edges.
				uvs[index] = new Vector2(i / 12f, (j - 6) / 12f * Mathf.Sin(i * 15 * Mathf.Deg2Rad) * 0.8f + 0.5f);
			}
		}
		for (int i = 0; i < 12; i++)
		{
			for (int j = 0; j < 12; j++)
			{
				int baseIndex = (i * 12 + j) * 6;
				triangles[baseIndex] = i * 13 + j;
				triangles[baseIndex + 1] = i * 13 + j + 1;
				triangles[baseIndex + 2] = i * 13 + j + 13;
				triangles[baseIndex + 3] = i * 13 + j + 13;
				triangles[baseIndex + 4] = i * 13 + j + 1;
				triangles[baseIndex + 5] = i * 13 + j + 14;
			}
		}
		mesh.vertices = meshVertices;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.uv = uvs;
		GetComponent<MeshFilter>().mesh = mesh;
		transform.eulerAngles = eulerAngles;
	}

	private void Update()
	{
	}

	[SerializeField]
	private Vector3 look;

	[SerializeField]
	private bool tr;
}
