// Stand-in for the Unity engine: renderers, materials, meshes, lights and LOD groups.
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;

		public Material() { } // the host's way to make one (Unity builds them from shaders)
		public Material(Material source) { name = source.name; color = source.color; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[System.NonSerialized] Renderer materialOwner; // a clone shares the material until it asks for `material`

		// Unity's renderer.material: this renderer's own copy of the shared material.
		public Material material
		{
			get
			{
				if (materialOwner != this)
				{
					sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
					materialOwner = this;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; materialOwner = this; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		float[] weights = new float[0];

		public void SetBlendShapeWeight(int index, float value)
		{
			if (index >= weights.Length) System.Array.Resize(ref weights, index + 1);
			weights[index] = value;
		}

		public float GetBlendShapeWeight(int index) { return index < weights.Length ? weights[index] : 0f; }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public int positionCount { get { return positions.Length; } }
		public void SetVertexCount(int count) { positions = new Vector3[count]; }
		public Vector3 GetPosition(int index) { return positions[index]; }

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			positions[index] = position;
		}
	}

	public enum LightShadows { None, Hard }

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}

	public class Mesh : Object
	{
		int[] tris = new int[0];
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals;
		public Vector2[] uv;
		public Color32[] colors32;

		// As in Unity, indices past the vertex count are rejected with an error and the old ones kept.
		public int[] triangles
		{
			get { return tris; }
			set
			{
				foreach (int i in value)
					if (i < 0 || i >= vertices.Length)
					{
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + value.Length + ", VertexCount: " + vertices.Length);
						return;
					}
				tris = value;
			}
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	// Nothing is drawn here, so levels of detail change nothing.
	public struct LOD
	{
		public LOD(float screenRelativeTransitionHeight, Renderer[] renderers) { }
	}

	public class LODGroup : Component
	{
		public void ForceLOD(int index) { }
		public void SetLODs(LOD[] lods) { }
	}
}
