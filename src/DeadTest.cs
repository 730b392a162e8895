using UnityEngine;
using System.Collections;

// Scene: an inactive original with a MeshFilter and a MeshRenderer (its material is copied for the chips); nothing to set.
/// <summary>
/// One chip of a dead enemy's picture: a one-cell quad showing the part (u, v, w, h) of the
/// texture, which flies off, fades and destroys itself.
/// </summary>
public class DeadTest : MonoBehaviour
{
	public void MakeChip(float u, float v, float w, float h)
	{
		var mesh = new Mesh();
		mesh.vertices = new Vector3[] {
			new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f),
			new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
		mesh.uv = new Vector2[] {
			new Vector2(u, v), new Vector2(u + w, v),
			new Vector2(u, v + h), new Vector2(u + w, v + h) };
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		mesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh = mesh;
		StartCoroutine(FlyCor());
	}
	IEnumerator FlyCor()
	{
		Vector3 speed = (Vector3)Random.insideUnitCircle * 3f + Vector3.up * 3f;
		// Each chip fades its own copy of the material (Renderer.material is copied on first read).
		for(var ratio = 0f; ratio < 1f; ratio += Time.deltaTime / 0.75f)
		{
			transform.localPosition += speed * Time.deltaTime;
			speed += Vector3.down * 9.8f * Time.deltaTime;
			GetComponent<Renderer>().material.SetFloat("_Alpha", 1f - ratio);
			yield return null;
		}
		Destroy(gameObject);
	}
}
