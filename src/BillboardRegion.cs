/*
 * Merges every child mesh that has a Renderer into one mesh on this object and hides those
 * children's renderers. Start builds it once, and Regenerate can be called again later. The
 * helpers fill the normals and bounds from the same set of children.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(MeshRenderer))]
public class BillboardRegion : MonoBehaviour {
	
	/// <summary>
	/// Adds a MeshFilter on first access if none exists, so Regenerate always has a filter to
	/// receive the merged mesh.
	/// </summary>
	private MeshFilter meshFilter
	{
		get
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			if(mf == null)
			{
				mf = gameObject.AddComponent<MeshFilter>();
			}
			return mf;
		}
	}

	public void Start () {
		Regenerate();
		
	}
	
	
	public void Regenerate()
	{
		Mesh mesh = new Mesh();
		
		List<Vector3>vertices = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<Vector4> tangents = new List<Vector4>();
		List<Vector3> normals = new List<Vector3>();
		List<int> triangles = new List<int>();
		
		foreach(MeshFilter mf in GetComponentsInChildren<MeshFilter>())
		{
			// GetComponentsInChildren also returns this object's own filter, which must not be
			// merged into itself.
			if(mf == meshFilter)
				continue;
			if(mf.GetComponent<Renderer>() == null)
				continue;
				
			Mesh m = mf.sharedMesh;
			
			//Hack - assume renderer is present
			mf.GetComponent<Renderer>().enabled = false;

			// Indices are shifted by the count of vertices already merged. If the first child
			// added 4 vertices, the second child's index 0 becomes 4.
			for(int i = 0; i < m.triangles.Length; i++)
			{
				triangles.Add(vertices.Count + m.triangles[i]);
			}
			
			// Applies the child's world rotation and local scale but no translation, so vertices
			// stay centred on zero and the position is carried in the normals instead. Each child
			// mesh must have tangents and UVs for every vertex.
			Matrix4x4 parentTranform = Matrix4x4.TRS(Vector3.zero, mf.transform.rotation, mf.transform.localScale); 
			for(int i = 0; i < m.vertexCount; i++)
			{
				vertices.Add(parentTranform * m.vertices[i]);
				tangents.Add(m.tangents[i]);
				uvs.Add(m.uv[i]);
			}
			
			TransferWolrdPositionToNormals(mf.transform.position, normals, m.vertexCount);
		}
		
		mesh.vertices = vertices.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.normals = normals.ToArray();
		mesh.tangents = tangents.ToArray();	
		RecalculateBounds(mesh);
		
		// Frees the mesh built by an earlier Regenerate before replacing it.
		if(meshFilter.sharedMesh != null)
		{
			Destroy(meshFilter.sharedMesh);
		}
		
		meshFilter.sharedMesh = mesh;
		if(this.gameObject.GetComponent<MeshRenderer>()==null)
		{
			this.gameObject.AddComponent<MeshRenderer>();
		}
	}

	private void TransferWolrdPositionToNormals(Vector3 position, List<Vector3> normals, int vertexCount)
	{
		for(int i = 0; i < vertexCount; i++)
		{
			normals.Add(position);
		}
	}
	
	/// <summary>
	/// Starts from a unit box at the origin and grows it by each child's local position and mesh
	/// size, so the bounds always include the origin.
	/// </summary>
	private void RecalculateBounds(Mesh mesh)
	{
		Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
		
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		
		for(int i = 0; i < meshFilters.Length; i++)
		{
			if(meshFilters[i] == meshFilter)
				continue;
			
			Bounds newBounds = new Bounds( meshFilters[i].transform.localPosition, meshFilters[i].sharedMesh.bounds.size ); 
			bounds.Encapsulate(newBounds);
		}
		
		mesh.bounds = bounds;
	}
}
