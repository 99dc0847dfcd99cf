// Stand-in for the Unity engine: Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform p;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 position { get { return p != null ? p.TransformPoint(lp) : lp; } set { lp = p != null ? p.InverseTransformPoint(value) : value; } }
		public Quaternion rotation { get { return p != null ? p.rotation * lr : lr; } set { lr = p != null ? Quaternion.Inverse(p.rotation) * value : value; } }
		public Vector3 lossyScale { get { return p != null ? Mul(p.lossyScale, ls) : ls; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 v)
		{
			Vector3 x = lp + lr * Mul(ls, v);
			return p != null ? p.TransformPoint(x) : x;
		}
		public Vector3 InverseTransformPoint(Vector3 v)
		{
			Vector3 x = p != null ? p.InverseTransformPoint(v) : v;
			return Div(Quaternion.Inverse(lr) * (x - lp), ls);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Transform parent { get { return p; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		// A direct child by name.
		public Transform Find(string n) { return children.Find(c => c.name == n); }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		/// <summary>
		/// For a transform with no parent this stub does nothing, while Unity moves a root object
		/// to the end of the scene's root list.
		/// </summary>
		public void SetAsLastSibling() { if (p != null) { p.children.Remove(this); p.children.Add(this); } }

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			if (ReferenceEquals(parent, p)) return;
			Vector3 wp = position, s = lossyScale;
			Quaternion wr = rotation;
			if (p != null) p.children.Remove(this);
			p = parent;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				ls = p != null ? Div(s, p.lossyScale) : s;
			}
			Engine.Sync(gameObject);
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}
		// Around an axis in local space.
		public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		// Along the local axes.
		public void Translate(float x, float y, float z) { position += TransformDirection(new Vector3(x, y, z)); }
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Here anchoredPosition is just the x and y of localPosition; Unity measures it from the
		/// anchor reference point, which this stub does not model.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
