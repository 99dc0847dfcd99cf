/*
 * Player character whose FX and shooting-beam calls go as RPCs to every client, including the
 * sender. Each client's LocalPlayer then spawns them.
 */
using LitJson;
using UnityEngine;

public class R_RemotePlayer : R_Character
{
	public void AllSpawnFX(string id, Vector3 position, Quaternion rotation)
	{
		PhotonView.Get(this).RPC("RpcSpawnFX", PhotonTargets.All, PhotonNetwork.player.ID, id, position, rotation);
	}

	public void AllSpawnShootingBeam(Vector3 position, Vector3 target)
	{
		PhotonView.Get(this).RPC("RpcSpawnShootingBeam", PhotonTargets.All, position, target);
	}

	[PunRPC]
	public void RpcSpawnShootingBeam(Vector3 position, Vector3 target)
	{
		LocalPlayer.Instance.SpawnShootingBeam(position, target);
	}
	
	[PunRPC]
	public void RpcSpawnFX(int playerID, string id, Vector3 position, Quaternion rotation)
	{
		LocalPlayer.Instance.SpawnFX(playerID, id, position, rotation);
	}
	
	public override void MakeAttack(R_Character target, Vector3 contact, float damage)
	{
		base.MakeAttack(target, contact, damage);
		// The damage card appears only on the attacking client, since this call is local while the
		// damage goes out by RPC.
		LocalPlayer.Instance.ShowDamageCard(contact, damage);
	}
}
