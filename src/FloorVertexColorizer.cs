/*
 * Builds a flat floor mesh sized to the maze, with one vertex per local unit. Each vertex gets a
 * random blend of the dark colors if it touches an occupied tile, or of the bright colors
 * otherwise. UpdateMesh must run first: it sets the vertex counts and creates the mesh that
 * CreateVertices and CreateTriangles fill, then gives it to any MeshCollider. Vertices are stored
 * in columns along x, with z varying fastest.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class FloorVertexColorizer : MonoBehaviour
{
	public MazeGenerator Maze;

	public Color32 BrightColor1;
	public Color32 BrightColor2;
	public Color32 DarkColor1;
	public Color32 DarkColor2;

	//Implementation
	private Mesh mesh;

	private int numVerticesX;
	private int numVerticesZ;
	
	public void UpdateMesh()
	{
		// The +1 closes the far edge; for example, 10 tiles of size 2 give 21 vertices along x, at
		// 0 to 20.
		numVerticesX   = (int)(Maze.SizeInTiles.x * Maze.TileSize) + 1;
		numVerticesZ   = (int)(Maze.SizeInTiles.z * Maze.TileSize) + 1;

		mesh           = new Mesh();
		mesh.name                 = "Generated Floor";

		GetComponent<MeshFilter>().mesh = mesh;

		CreateVertices();
		CreateTriangles();

		MeshCollider meshCollider = GetComponent<MeshCollider>();
		if (meshCollider != null) { 
			meshCollider.sharedMesh = mesh;
		}
	}


	private bool IsTileOccupied(int x, int z)
	{
		bool isOccupied = Maze.IsTileOccupied( (int)(x/Maze.TileSize), (int)(z/Maze.TileSize));
		// Vertices on a border, every TileSize units, also check the cell before, so a shared edge
		// is dark if either side is occupied. At -1, -1 % TileSize is negative in C#, so the
		// recursion stops after one step.
		if (x % Maze.TileSize == 0)
		{
			isOccupied |= IsTileOccupied(x-1, z);
		}
		if (z % Maze.TileSize == 0)
		{
			isOccupied |= IsTileOccupied(x, z-1);
		}
		return isOccupied;
	}

	public void CreateVertices ()
	{
		// Generate the mesh data
		Vector3[] vertices = new Vector3[ (numVerticesX)*(numVerticesZ) ];
		Vector3[] normals  = new Vector3[ vertices.Length ];
		Vector2[] uv       = new Vector2[ vertices.Length ];
		Color32[] colors32 = new Color32[ vertices.Length ];

		int i = 0;
		
		for (int x = 0; x < numVerticesX; x++)
		{
			for (int z = 0; z < numVerticesZ; z++)
			{
				vertices[i] = new Vector3( x, 0, z );
					
				normals[i]  = new Vector3( 0, 1, 0 );

				// UV spans 0 to 1 across the whole floor; vertex 10 of 21 gets u = 10/20 = 0.5.
				uv[i]       = new Vector2((float)x / (numVerticesX - 1), (float)z / (numVerticesZ - 1) );

				if (IsTileOccupied(x, z))
				{
					// Random.value gives each vertex its own shade, so colors vary within one
					// tile.
					colors32[i]   = Color32.Lerp(DarkColor1, DarkColor2, Random.value);
				}
				else
				{
					colors32[i]   = Color32.Lerp(BrightColor1, BrightColor2, Random.value);
				}
				i++;
			}
		}
			
		mesh.vertices     = vertices;
		mesh.normals      = normals;
		mesh.uv           = uv;
		mesh.colors32     = colors32;
	}

	private int GetIndexForVertexPosition(int x, int z)
	{
		// Follows the fill order of CreateVertices; with 21 vertices along z, position (1,3) maps
		// to 1*21+3 = 24.
		return (x*numVerticesZ + z);
	}

	public void CreateTriangles ()
	{
		// Each grid cell needs two triangles of three indices.
		int[] triangles = new int[(numVerticesX-1)*(numVerticesZ-1)*2*3];
		
		// Generate the triangle index array
		int index = 0;
		for (int x = 0; x < numVerticesX-1; x++)
		{
			for (int z = 0; z < numVerticesZ-1; z++)
			{
				// The cell is split along its diagonal from (x,z) to (x+1,z+1). Seen from above,
				// both triangles wind clockwise, Unity's front-face order, so they face +y like
				// the normals.
				triangles[index]   = GetIndexForVertexPosition(x, z);
				triangles[index+1] = GetIndexForVertexPosition(x+1, z+1);
				triangles[index+2] = GetIndexForVertexPosition(x+1, z);
				triangles[index+3] = triangles[index];
				triangles[index+4] = GetIndexForVertexPosition(x, z+1);
				triangles[index+5] = triangles[index+1];

				index += 6;
			}
		}

		mesh.triangles = triangles;
	}

}
