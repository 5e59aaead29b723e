/*
 * Builds a flat ring mesh out of quads between inner radius radius_a and outer radius radius_b,
 * both multiplied by the length of the transform's x/y scale. generate runs once from Start.
 * Update scrolls the texture horizontally by offset. In play mode it writes to the instanced
 * material; in the editor, where the component also runs, it writes to the shared material.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Xml.Serialization; 

[ExecuteInEditMode]
public class circle_bar : MonoBehaviour 
{
	public float radius_a = 1.0f;
	public float radius_b = 1.5f;
	/// <summary>
	/// Number of quads in the ring; the angle step is 6.28 / (sides - 1).
	/// </summary>
	public float sides = 32;
	private float scale;
	public float offset;
	
	MeshFilter meshFilter;
	MeshRenderer meshRenderer;    
	private Mesh mesh;
	/// <summary>
	/// Index of the last vertex added; starting at -1 makes the first quad use vertices 0 to 3.
	/// </summary>
	private int triangleFaces = -1;

	private List<Vector3> vertices;
	private List<Vector2> uvs;
	private List<Color> colors;
	
	private Dictionary<int, List<int>> submeshesTriangles;

	// Use this for initialization
	void Start () 
	{
		// For a local scale of (1, 1) this gives about 1.414.
		scale = Mathf.Sqrt(transform.localScale.x * transform.localScale.x + transform.localScale.y * transform.localScale.y);
		generate ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		(Application.isPlaying ? GetComponent<Renderer>().material : GetComponent<Renderer>().sharedMaterial).mainTextureOffset = new Vector2(offset, 0);
	}
	
	void generate()
	{
		if (gameObject.GetComponent<MeshFilter> () != null) 
		{
			// The old filter is removed at once (DestroyImmediate also works in edit mode), so
			// generate always starts from a fresh one.
			DestroyImmediate(gameObject.GetComponent<MeshFilter> ());
			mesh = null;
		}
		
		meshFilter = gameObject.AddComponent<MeshFilter>();
		mesh = new Mesh();
		
		if( gameObject.GetComponent<MeshRenderer>() == null )
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		else
		{
			meshRenderer = gameObject.GetComponent<MeshRenderer>();
		}
		
		meshRenderer.receiveShadows = false;
		
		vertices = new List<Vector3>();
		uvs = new List<Vector2>();
		colors = new List<Color>();
		
		submeshesTriangles = new Dictionary<int, List<int>>();
		submeshesTriangles.Add (0, new List<int>());
		
		float u_bound = 0.5f;
		float u_bound0 = 0.25f;
		
		float v_bound = 0.5f;

		float u0, u1, v0, v1;

		float thetaStep = 6.28f / (sides - 1);
		for(float i = 0; i < sides; i++){
			
			Vector3 v = new Vector3(Mathf.Cos(i * thetaStep) * radius_a * scale, Mathf.Sin(i * thetaStep) * radius_a * scale, 0.0f);
			Vector3 vn = new Vector3(Mathf.Cos( (i+1) * thetaStep) * radius_a * scale, Mathf.Sin( (i+1) * thetaStep) * radius_a * scale, 0.0f);

			Vector3 v2 = new Vector3(Mathf.Cos(i * thetaStep) * radius_b * scale, Mathf.Sin(i * thetaStep) * radius_b * scale, 0.0f);
			Vector3 v3 = new Vector3(Mathf.Cos( (i+1) * thetaStep) * radius_b * scale, Mathf.Sin( (i+1) * thetaStep) * radius_b * scale, 0.0f);

			// U covers 0 to 0.5 around the ring, and V runs from 0 at the inner edge to 1 at the
			// outer edge.
			u0 = i / (sides - 1) * 0.5f;
			u1 = (i+1) / (sides - 1) * 0.5f;
			v0 = 0;
			v1 = 1;
			
			// Each quad adds inner i, inner i+1, outer i and outer i+1, in that order.
			vertices.Add(v);
			vertices.Add(vn); 
			vertices.Add(v2);
			vertices.Add(v3);
			
			triangleFaces += 4;
			
			// For the first quad triangleFaces is 3, which gives triangles (0, 2, 1) and (1, 2,
			// 3).
			submeshesTriangles[0].Add(triangleFaces - 3);
			submeshesTriangles[0].Add(triangleFaces - 1);
			submeshesTriangles[0].Add(triangleFaces - 2);
			
			submeshesTriangles[0].Add(triangleFaces - 2);
			submeshesTriangles[0].Add(triangleFaces - 1);
			submeshesTriangles[0].Add(triangleFaces);
			
			uvs.Add( new Vector2(u0, v0) );
			uvs.Add( new Vector2(u1, v0) );
			uvs.Add( new Vector2(u0, v1) );
			uvs.Add( new Vector2(u1, v1) );
			
			colors.Add( new Color(1, 1, 1, 1) );
			colors.Add( new Color(1, 1, 1, 1) );
			colors.Add( new Color(1, 1, 1, 1) );
			colors.Add( new Color(1, 1, 1, 1) );
			
			mesh.vertices = vertices.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.colors = colors.ToArray();
			
			mesh.triangles = submeshesTriangles[0].ToArray();

		}
		
		meshFilter.mesh = mesh;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();
		
	}
}
