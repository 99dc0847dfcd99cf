using UnityEngine;

namespace Solbezo
{
	/// <summary>
	/// The player's motion state.
	/// </summary>
	public class PlayerMotion : MonoBehaviour
	{
		/// <summary>
		/// How far below the player's feet the ground still counts.
		/// </summary>
		public float GroundDistance = 0.2f;

		/// <summary>
		/// True while a short ray down from the player hits a collider. The ray starts 0.1 above the
		/// feet, so ground level with them is hit.
		/// </summary>
		public bool OnGround
		{
			get
			{
				RaycastHit hit;
				return Physics.Raycast(new Ray(transform.position + Vector3.up * 0.1f, Vector3.down), out hit, 0.1f + GroundDistance);
			}
		}
	}
}
