using UnityEngine;

namespace Solbezo
{
	/// <summary>
	/// The player's motion state.
	/// </summary>
	public class PlayerMotion : MonoBehaviour
	{
		/// <summary>
		/// True while a ray down from 0.1 above the feet hits a collider no more than 0.2 below them.
		/// </summary>
		public bool OnGround
		{
			get
			{
				RaycastHit hit;
				return Physics.Raycast(new Ray(transform.position + Vector3.up * 0.1f, Vector3.down), out hit, 0.3f);
			}
		}
	}
}
