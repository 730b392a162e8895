/*
 * Builds an open square tube mesh, 32 units long along z, and assigns it to ko.
 */
using UnityEngine;

public class MakeBB : MonoBehaviour {
	[SerializeField] MeshFilter ko;

	void Start () {
		Mesh m = new Mesh();

		int[] triangles = new int[24];

		// Face i joins edge pairs i and i+1 with two triangles.
		for(int i=0;i<4;++i){
			triangles[0+i*6] = 0+i*2;
			triangles[1+i*6] = 2+i*2;
			triangles[2+i*6] = 1+i*2;

			triangles[3+i*6] = 1+i*2;
			triangles[4+i*6] = 2+i*2;
			triangles[5+i*6] = 3+i*2;
		}

		const int halfLength = 16;
		// Ten vertices trace the square's four edges, and the first pair is repeated at the end.
		// This lets u run from 0 to 4 around the seam without sharing a vertex.
		Vector3[] vertices = new[]{
			new Vector3(-1.0f,-1.0f,-halfLength),
			new Vector3(-1.0f,-1.0f,halfLength),
			new Vector3(1.0f,-1.0f,-halfLength),
			new Vector3(1.0f,-1.0f,halfLength),
			new Vector3(1.0f,1.0f,-halfLength),
			new Vector3(1.0f,1.0f,halfLength),
			new Vector3(-1.0f,1.0f,-halfLength),
			new Vector3(-1.0f,1.0f,halfLength),
			new Vector3(-1.0f,-1.0f,-halfLength),
			new Vector3(-1.0f,-1.0f,halfLength)
		};
		// v spans -16 to 16, so it rises by one per world unit of length.
		Vector2[] uvs = new[]{
			new Vector2(0,-halfLength),
			new Vector2(0,halfLength),
			new Vector2(1.0f,-halfLength),
			new Vector2(1.0f,halfLength),
			new Vector2(2.0f,-halfLength),
			new Vector2(2.0f,halfLength),
			new Vector2(3.0f,-halfLength),
			new Vector2(3.0f,halfLength),
			new Vector2(4.0f,-halfLength),
			new Vector2(4.0f,halfLength),

		};

		m.vertices = vertices;
		m.uv = uvs;
		m.triangles = triangles;

		ko.mesh = m;
	}

	/*
	 0--2
	 |  |
	 1--3
		 
	4--6
	|  |
	5--7
	*/
}
