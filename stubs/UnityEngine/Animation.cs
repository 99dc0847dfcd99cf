// Stand-in for the Unity engine: the Animator (parameters and current state; no clips play) and the NavMeshAgent (no path finding).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		string state;

		public AnimatorStateInfo(string state) { this.state = state; }
		public bool IsName(string name) { return name == state; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public Vector3 deltaPosition; // host side: this frame's root motion, which the host sets
		string state;
		Dictionary<string, float> values;
		[System.NonSerialized] Animator valuesOwner; // a clone copies the parameters before using them

		Dictionary<string, float> Values
		{
			get
			{
				if (valuesOwner != this)
				{
					values = values == null ? new Dictionary<string, float>() : new Dictionary<string, float>(values);
					valuesOwner = this;
				}
				return values;
			}
		}

		// Triggers stay set (nothing consumes them here); GetBool reads them, as in Unity.
		public void SetTrigger(string name) { Values[name] = 1f; }
		public void SetBool(string name, bool value) { Values[name] = value ? 1f : 0f; }
		public void SetFloat(string name, float value) { Values[name] = value; }
		public void SetInteger(string name, int value) { Values[name] = value; }
		public bool GetBool(string name) { return GetFloat(name) != 0f; }
		public int GetInteger(string name) { return (int)GetFloat(name); }

		public float GetFloat(string name)
		{
			float v;
			Values.TryGetValue(name, out v);
			return v;
		}

		public void Play(string stateName) { state = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }
	}

	public class NavMeshAgent : Behaviour
	{
		public Vector3 velocity;
		public float speed = 3.5f;
		public float stoppingDistance;
		Vector3 target;
		bool hasDestination;

		public Vector3 destination
		{
			get { return hasDestination ? target : transform.position; }
			set { target = value; hasDestination = true; }
		}

		// Straight along the ground towards the destination at `speed`; zero within stoppingDistance.
		public Vector3 desiredVelocity
		{
			get
			{
				if (!hasDestination) return Vector3.zero;
				Vector3 d = target - transform.position;
				d.y = 0f;
				return d.magnitude <= System.Math.Max(stoppingDistance, 1e-4f) ? Vector3.zero : d.normalized * speed;
			}
		}
	}
}
