/*
 * Keeps a flat mesh whose vertices follow a set of scene transforms. MakeMesh runs in Start, sizes
 * the arrays and sets the UVs once; MorphMesh then re-reads every transform each frame and assigns
 * the mesh to the MeshFilter.
 */
using UnityEngine;

public class MorphWorker : MonoBehaviour 
{
	[SerializeField] GameObject hint;
	[SerializeField] Transform[] points;
	/// <summary>
	/// Each element holds one triangle's three vertex indices in x, y and z, cast to int.
	/// </summary>
	[SerializeField] Vector3[] tris;
	[SerializeField] MeshFilter myMesh;

	Mesh m;
	int
		[] triangles
		;
	Vector3
		[] vertices
		;
	Vector2 
		[] uv
		;

	void Start () 
	{
		MakeMesh();
	}

	void Update()
	{
		MorphMesh();
	}

	void MakeMesh()
	{
		m = new Mesh();
		vertices = new Vector3[points.Length];
		uv = new Vector2[points.Length];
		triangles = new int[tris.Length * 3];

		for(int i = 0; i < tris.Length; i++)
		{
			triangles[i * 3] = (int)tris[i].x;
			triangles[i * 3 + 1] = (int)tris[i].y;
			triangles[i * 3 + 2] = (int)tris[i].z;
		}
		for(int i = 0; i < points.Length; i++)
		{
			vertices[i] = myMesh.transform.InverseTransformPoint(points[i].position);
			vertices[i].z = 0;
			// UVs are set only here; a local point at (-0.5, -0.5) maps to UV (0, 0).
			uv[i] = new Vector2(vertices[i].x, vertices[i].y) + new Vector2(0.5f, 0.5f);
		}

		m.vertices = vertices;
		m.uv = uv;
		m.triangles = triangles;
	}

	void MorphMesh()
	{
		for(int i = 0; i < points.Length; i++)
		{
			vertices[i] = myMesh.transform.InverseTransformPoint(points[i].position);
			vertices[i].z = 0;
		}
		for(int i = 0; i < tris.Length; i++)
		{
			triangles[i * 3] = (int)tris[i].x;
			triangles[i * 3 + 1] = (int)tris[i].y;
			triangles[i * 3 + 2] = (int)tris[i].z;
		}
		m.vertices = vertices;
		m.triangles = triangles;
		myMesh.mesh = m;
	}
}
