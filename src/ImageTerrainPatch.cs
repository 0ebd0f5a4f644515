using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One window of the terrain's alpha field: a quad per solid texel facing the camera, a wall where a solid
/// texel meets a clear one, and a collider of both on the World layer. Rebuilt on Update after SetDirty.
/// </summary>
public class ImageTerrainPatch {

	// The geometry fills the parent's unit cube in z, front faces toward the camera at -z.
	protected const float m_FrontZ = -0.5f;
	protected const float m_BackZ = 0.5f;

	protected int m_StartX;
	protected int m_StartY;
	protected int m_PatchResolution;
	protected ImageTerrainData m_Data;
	protected float m_IsoThreshold;
	protected Vector2 m_GeometryScale;
	protected bool m_Dirty;

	protected MeshFilter m_FaceFilter;
	protected MeshFilter m_EdgeFilter;
	protected MeshCollider m_Collider;


	public ImageTerrainPatch()
	{

	}

	public void Initialize(GameObject parent, int startX, int startY, int patchResolution, ImageTerrainData data, float isoThreshold,
		Vector2 geometryScale, Vector2 geometryOffset, Material edgeMaterial, Material faceMaterial, PhysicMaterial physicMaterial)
	{
		m_StartX = startX;
		m_StartY = startY;
		m_PatchResolution = patchResolution;
		m_Data = data;
		m_IsoThreshold = isoThreshold;
		// Texel (ix, iy) is centred at parent-local (ix, iy) * geometryScale - 0.5, the inverse of ImageTerrain's
		// world-to-data mapping. geometryOffset (-50,-50) is that same -0.5 for the 100-unit quad, which the
		// parent's own scale already applies, so it is not added again.
		m_GeometryScale = geometryScale;

		GameObject patchObject = new GameObject("ImageTerrainPatch_" + startX + "_" + startY);
		patchObject.layer = LayerMask.NameToLayer("World");
		patchObject.transform.SetParent(parent.transform, false);
		m_FaceFilter = patchObject.AddComponent<MeshFilter>();
		patchObject.AddComponent<MeshRenderer>().sharedMaterial = faceMaterial;
		m_Collider = patchObject.AddComponent<MeshCollider>();
		m_Collider.sharedMaterial = physicMaterial;

		GameObject edgeObject = new GameObject("Edges");
		edgeObject.layer = patchObject.layer;
		edgeObject.transform.SetParent(patchObject.transform, false);
		m_EdgeFilter = edgeObject.AddComponent<MeshFilter>();
		edgeObject.AddComponent<MeshRenderer>().sharedMaterial = edgeMaterial;

		Build();
	}

	public void SetDirty()
	{
		m_Dirty = true;
	}

	public void Update()
	{
		if (m_Dirty)
		{
			m_Dirty = false;
			Build();
		}
	}

	protected bool IsSolid(int ix, int iy)
	{
		return m_Data[ix, iy] >= m_IsoThreshold;
	}

	protected void Build()
	{
		List<Vector3> faceVertices = new List<Vector3>();
		List<int> faceTriangles = new List<int>();
		List<Vector3> edgeVertices = new List<Vector3>();
		List<int> edgeTriangles = new List<int>();

		for (int ix = m_StartX; ix < m_StartX + m_PatchResolution; ix++)
		{
			for (int iy = m_StartY; iy < m_StartY + m_PatchResolution; iy++)
			{
				if (!IsSolid(ix, iy))
				{
					continue;
				}
				float x0 = (ix - 0.5f) * m_GeometryScale.x - 0.5f;
				float x1 = (ix + 0.5f) * m_GeometryScale.x - 0.5f;
				float y0 = (iy - 0.5f) * m_GeometryScale.y - 0.5f;
				float y1 = (iy + 0.5f) * m_GeometryScale.y - 0.5f;

				// Each quad is wound clockwise as seen from the side it faces.
				AddQuad(faceVertices, faceTriangles, new Vector3(x0, y0, m_FrontZ), new Vector3(x0, y1, m_FrontZ), new Vector3(x1, y1, m_FrontZ), new Vector3(x1, y0, m_FrontZ));
				if (!IsSolid(ix + 1, iy))
				{
					AddQuad(edgeVertices, edgeTriangles, new Vector3(x1, y0, m_FrontZ), new Vector3(x1, y1, m_FrontZ), new Vector3(x1, y1, m_BackZ), new Vector3(x1, y0, m_BackZ));
				}
				if (!IsSolid(ix - 1, iy))
				{
					AddQuad(edgeVertices, edgeTriangles, new Vector3(x0, y0, m_BackZ), new Vector3(x0, y1, m_BackZ), new Vector3(x0, y1, m_FrontZ), new Vector3(x0, y0, m_FrontZ));
				}
				if (!IsSolid(ix, iy + 1))
				{
					AddQuad(edgeVertices, edgeTriangles, new Vector3(x0, y1, m_FrontZ), new Vector3(x0, y1, m_BackZ), new Vector3(x1, y1, m_BackZ), new Vector3(x1, y1, m_FrontZ));
				}
				if (!IsSolid(ix, iy - 1))
				{
					AddQuad(edgeVertices, edgeTriangles, new Vector3(x1, y0, m_FrontZ), new Vector3(x1, y0, m_BackZ), new Vector3(x0, y0, m_BackZ), new Vector3(x0, y0, m_FrontZ));
				}
			}
		}

		Object.Destroy(m_FaceFilter.sharedMesh);
		Object.Destroy(m_EdgeFilter.sharedMesh);
		Object.Destroy(m_Collider.sharedMesh);
		m_FaceFilter.sharedMesh = MakeMesh(faceVertices, faceTriangles);
		m_EdgeFilter.sharedMesh = MakeMesh(edgeVertices, edgeTriangles);
		m_Collider.sharedMesh = MakeMesh(faceVertices.Concat(edgeVertices).ToList(),
			faceTriangles.Concat(edgeTriangles.Select(i => i + faceVertices.Count)).ToList());
		// A patch with nothing solid left has nothing to collide with.
		m_Collider.enabled = faceVertices.Count > 0;
	}

	protected static void AddQuad(List<Vector3> vertices, List<int> triangles, Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		int first = vertices.Count;
		vertices.Add(a);
		vertices.Add(b);
		vertices.Add(c);
		vertices.Add(d);
		triangles.AddRange(new int[] { first, first + 1, first + 2, first, first + 2, first + 3 });
	}

	protected static Mesh MakeMesh(List<Vector3> vertices, List<int> triangles)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}

}
