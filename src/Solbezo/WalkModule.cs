using System;
using UnityEngine;

namespace Solbezo
{
	/// <summary>
	/// Raises OnStep each time its object has covered StrideLength of horizontal distance.
	/// </summary>
	public class WalkModule : MonoBehaviour
	{
		public static event Action OnStep;

		const float StrideLength = 0.7f;

		Vector3 lastPosition;
		float walked;

		void Start()
		{
			lastPosition = transform.position;
		}

		void Update()
		{
			Vector3 move = transform.position - lastPosition;
			move.y = 0f;
			lastPosition = transform.position;
			walked += move.magnitude;
			// At most one step per frame; the rest of the distance carries over.
			if (walked >= StrideLength)
			{
				walked %= StrideLength;
				if (OnStep != null)
					OnStep();
			}
		}
	}
}
