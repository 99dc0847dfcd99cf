/*
 * Consumable that plays FX and heals its holder by a random amount; this happens in OnTryEquip,
 * before R_Item checks CanEquip.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpConsume : PowerUp
{
	public Vector2 Heal;

	protected override void OnTryEquip(R_Object holder)
	{
			RemoteBattlePlayer player = holder as RemoteBattlePlayer;
			
			player.AllSpawnFX(FX, holder.transform.position, holder.transform.rotation);
			
			//Heal
			player.Heal(UnityEngine.Random.Range(Heal.x, Heal.y));
	}

	protected override void OnEquipped()
	{
	}
}
