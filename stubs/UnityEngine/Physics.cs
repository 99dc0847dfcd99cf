// Stand-in for the Unity engine: colliders, rigid bodies and physics queries (no simulation).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// Box-shaped colliders give their box in local space.
		internal virtual bool LocalBox(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }

		// Distance t along the unit direction d where a ray from o enters the collider (not from inside).
		internal virtual bool Hit(Vector3 o, Vector3 d, out float t)
		{
			t = 0f;
			Vector3 lo, hi;
			if (!LocalBox(out lo, out hi)) return false;
			Transform tr = transform;
			Vector3 lo0 = tr.InverseTransformPoint(o), ld = tr.InverseTransformPoint(o + d) - lo0;
			float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (System.Math.Abs(ld[i]) < 1e-9f)
				{
					if (lo0[i] < lo[i] || lo0[i] > hi[i]) return false;
					continue;
				}
				float a = (lo[i] - lo0[i]) / ld[i], b = (hi[i] - lo0[i]) / ld[i];
				if (a > b) { float s = a; a = b; b = s; }
				if (a > tin) tin = a;
				if (b < tout) tout = b;
			}
			t = tin;
			return tin <= tout && tin >= 0f;
		}

		internal virtual bool Touches(Vector3 c, float r)
		{
			Vector3 lo, hi;
			if (!LocalBox(out lo, out hi)) return false;
			Vector3 p = transform.InverseTransformPoint(c);
			for (int i = 0; i < 3; i++) p[i] = System.Math.Max(lo[i], System.Math.Min(hi[i], p[i]));
			return Vector3.Distance(transform.TransformPoint(p), c) <= r;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool LocalBox(out Vector3 min, out Vector3 max)
		{
			min = center - size * 0.5f; max = center + size * 0.5f;
			return true;
		}
	}

	// Kept plain: a mesh collider answers as the box round its mesh's vertices.
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override bool LocalBox(out Vector3 min, out Vector3 max)
		{
			min = max = Vector3.zero;
			if (sharedMesh == null || sharedMesh.vertices.Length == 0) return false;
			min = max = sharedMesh.vertices[0];
			foreach (Vector3 v in sharedMesh.vertices)
				for (int i = 0; i < 3; i++) { min[i] = System.Math.Min(min[i], v[i]); max[i] = System.Math.Max(max[i], v[i]); }
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
			}
		}

		internal override bool Hit(Vector3 o, Vector3 d, out float t)
		{
			Vector3 m = o - WorldCenter;
			float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - WorldRadius * WorldRadius, disc = b * b - c;
			t = -b - (float)System.Math.Sqrt(System.Math.Max(0f, disc));
			return c > 0f && b < 0f && disc >= 0f; // outside, heading towards it, and crossing it
		}

		internal override bool Touches(Vector3 c, float r) { return Vector3.Distance(c, WorldCenter) <= WorldRadius + r; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		// As in Unity: the transform of the collider's rigid body if it has one.
		public Transform transform
		{
			get
			{
				if (collider == null) return null;
				Rigidbody body = collider.attachedRigidbody;
				return body != null ? body.transform : collider.transform;
			}
		}
	}

	public static class Physics
	{
		// Enabled colliders of active scene objects.
		static IEnumerable<Collider> Colliders()
		{
			foreach (GameObject go in Engine.SceneObjects)
				if (go.transform.parent == null && go.activeInHierarchy)
					foreach (Collider c in go.GetComponentsInChildren<Collider>())
						if (c.enabled) yield return c;
		}

		static List<RaycastHit> Cast(Ray ray, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				float t;
				if (c.Hit(ray.origin, ray.direction, out t) && t <= maxDistance)
					hits.Add(new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c });
			}
			return hits;
		}

		/// <summary>
		/// Layers are never checked, so objects on Unity's Ignore Raycast layer, which Unity's
		/// default layer mask skips, are hit here too.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (RaycastHit h in Cast(ray, maxDistance))
				if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
			return found;
		}

		// Unordered, as Unity's.
		public static RaycastHit[] RaycastAll(Ray ray) { return Cast(ray, float.PositiveInfinity).ToArray(); }

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders())
				if (c.Touches(position, radius)) found.Add(c);
			return found.ToArray();
		}
	}

	// Built by the host when it delivers OnCollisionEnter.
	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public enum ForceMode { Impulse = 1, VelocityChange = 2 }

	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public float mass = 1f;
		/// <summary>
		/// AddForce and AddTorque never read this value, while Unity keeps frozen axes from moving.
		/// </summary>
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); }
		/// <summary>
		/// Unity divides an impulse torque by the body's inertia tensor, not by its mass, so
		/// angular speeds differ from Unity's.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode); }

		// Forces leave kinematic bodies alone; torque uses the mass as its inertia.
		Vector3 Change(Vector3 f, ForceMode mode)
		{
			if (isKinematic) return Vector3.zero;
			return mode == ForceMode.Impulse ? f * (1f / mass) : f;
		}
	}
}
