// Stand-in for the Unity engine: Rect, Ray and Plane.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;
		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
		// False when the ray runs parallel to the plane or points away from it.
		public bool Raycast(Ray ray, out float enter)
		{
			float v = Vector3.Dot(ray.direction, normal);
			if (System.Math.Abs(v) < 1e-6f) { enter = 0f; return false; }
			enter = (-Vector3.Dot(ray.origin, normal) - distance) / v;
			return enter > 0f;
		}
	}
}
