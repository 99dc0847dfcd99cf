/*
 * Ranged undead that never targets the gate and scores players by height over its distance to the
 * gate. It faces its target horizontally. On the owner, it calls RpcStartAttack on all clients
 * every AttackInterval seconds to play the attack animation. Pitch spawns a "Junk" scene object at
 * PitchAnchor, aimed at the target plus AimOffset.
 */
using UnityEngine;

public class UndeadPitcher : Undead
{
	public Transform PitchAnchor;
	public Vector3 AimOffset;
	
	public float AttackInterval;
	private float attackTimer;
	
	public void Pitch()
	{

		Vector3 aimPos = this.targetPos + this.AimOffset;

		// A zero target position is how base Update signals no target, so nothing is thrown then.
		if(this.targetPos != Vector3.zero)
		{
			Vector3 distance = aimPos - this.PitchAnchor.position;
			Vector3 direction = distance.normalized;

			PhotonNetwork.InstantiateSceneObject("Junk", this.PitchAnchor.position, Quaternion.LookRotation(direction), 0, null);
		}

	}
	
	protected override float ComputeTargetThreat(RemoteBattlePlayer player)
	{
		// Scoring the gate at -1 means AquireTarget never picks -2. When no player scores above 0,
		// the ID becomes -1.
		if(player == null)
			return -1;

		//distance
		float distance = Vector3.Distance(transform.position, LevelDirector.Instance.MainGate.transform.position);
		float targetHeight = player.transform.position.y;
		return targetHeight / Mathf.Pow(distance, 1.2f);
	}

	protected override void Update()
	{
		base.Update();

		if(this.targetPos != Vector3.zero)
		{
			Vector3 pitchDir = this.targetPos - transform.position;
			// Zeroing y limits the turn to the vertical axis.
			pitchDir.y = 0;
		  transform.rotation = Quaternion.LookRotation(pitchDir.normalized);
		}

		PhotonView pv = PhotonView.Get(this);
		if(pv.isMine)
		{
			// The timer runs whether or not there is a target.
			this.attackTimer += Time.deltaTime;
			if(this.attackTimer >= this.AttackInterval)
			{
				pv.RPC("RpcStartAttack", PhotonTargets.All);
				this.attackTimer = 0.0f;
			}
		}
	}

	[PunRPC]
	public void RpcStartAttack()
	{
		if(this.anim != null)
		{
			this.anim.SetTrigger("Attack");
		}
	}
}
