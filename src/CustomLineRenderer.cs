/*
 * Builds a ribbon mesh in each LateUpdate from the points and widths given through the setters.
 * Each point becomes two vertices pushed sideways in the horizontal plane, and each pair of
 * neighbouring points adds a quad made of two triangles.
 */
using UnityEngine;

/// <summary>
/// A line with a width per point, built as a flat strip facing up; the mesh is rebuilt every
/// frame from the points.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CustomLineRenderer : MonoBehaviour
{
	private Vector3[] points = new Vector3[0];
	private float[] widths = new float[0];

	public void SetVertexCount(int _count)
	{
		// Resize keeps existing entries and fills new ones with zeros, so new points start at the
		// origin with width 0.
		System.Array.Resize(ref points, _count);
		System.Array.Resize(ref widths, _count);
	}

	public void SetPosition(int _index, Vector3 _position)
	{
		points[_index] = _position;
	}

	public void SetWidth(int _index, float _width)
	{
		widths[_index] = _width;
	}

	public void SetStartEndWidth(float _start, float _end)
	{
		widths[0] = _start;
		widths[widths.Length - 1] = _end;
	}

	void LateUpdate()
	{
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = new Vector3[points.Length * 2];
		int[] triangles = new int[Mathf.Max(0, points.Length - 1) * 6];
		for (int i = 0; i < points.Length; i++)
		{
			// Central difference inside the line, one-sided at the two ends. A vertical direction
			// gives a zero side offset.
			Vector3 along = points[Mathf.Min(i + 1, points.Length - 1)] - points[Mathf.Max(i - 1, 0)];
			Vector3 side = Vector3.Cross(along, Vector3.up).normalized * widths[i] * 0.5f;
			vertices[i * 2] = transform.InverseTransformPoint(points[i] - side);
			vertices[i * 2 + 1] = transform.InverseTransformPoint(points[i] + side);
			if (i > 0)
			{
				// Example: the first segment (i = 1) uses vertices 0 to 3 as triangles 0,1,2 and
				// 1,3,2.
				int t = (i - 1) * 6, v = (i - 1) * 2;
				triangles[t] = v;
				triangles[t + 1] = v + 1;
				triangles[t + 2] = v + 2;
				triangles[t + 3] = v + 1;
				triangles[t + 4] = v + 3;
				triangles[t + 5] = v + 2;
			}
		}
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}
}
