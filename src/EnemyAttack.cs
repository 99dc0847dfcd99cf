/*
 * Applies a random amount of damage from the Damage range to a Player-tagged collider entering the
 * trigger. The damage goes to a battle player, a gate, or the local player.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour {
	public Vector2 Damage;
	void OnTriggerEnter(Collider other)
	{
		if (other.tag.Equals("Player"))
		{
			float damage = Random.Range(Damage.x, Damage.y);

			// get the remote player:
			RemoteBattlePlayer remotePlayer = other.gameObject.GetComponent<RemoteBattlePlayer>();
			// A battle player that isn't the local one is skipped, so this client damages only its
			// own player.
			if (remotePlayer != null && remotePlayer.isLocalPlayer)
			{
				remotePlayer.TakeDamage(-1, transform.position, damage);

			}
			else if (remotePlayer == null)
			{
				Gate gate = other.gameObject.GetComponent<Gate>();
				if (gate != null)
				{
					gate.TakeDamage(-1, transform.position, damage);
				}
				else if (gate == null)
				{
					// Player-tagged objects with neither component fall back to the local player
					// singleton.
					LocalPlayer.Instance.TakeDamage(-1, transform.position, damage);
				}
			}
		}
	}
}
