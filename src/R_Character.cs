/*
 * Networked character base in which HP.x is current and HP.y maximum health. Start fills health
 * and registers the Attack interaction, and damage reaches every client as an RPC to the target's
 * view.
 */
using UnityEngine;

public class R_Character : R_Object
{
	[Header("Basic Stats")]
	public string Name;
	public Vector2 Damage;
	public Vector2 HP;
	public int LV;
	public int XP;

	protected virtual void Start()
	{
		HP.x = HP.y;
		AddInteraction("Attack", OnAttackInteraction);
	}

	protected virtual void OnAttackInteraction(GameObject target, Vector3 position)
	{
		float damage = Random.Range(Damage.x, Damage.y);
		R_Character targetCharacter = target.GetComponent<R_Character>();
        if (targetCharacter == null)
            return;

        // Attacks add the local player's bonus Attack to the random roll.
        damage += LocalPlayer.Instance.bonusStats.Attack;
        MakeAttack(targetCharacter, position, damage);
	}
	
	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Serialize writes HP.x on the owner and reads it on the others, keeping health in step.
		stream.Serialize(ref HP.x);
	}
	
	[PunRPC]
	public void RpcTakeDamage(int source, Vector3 contact, float damage)
	{
		TakeDamage(source, contact, damage);
	}

	public virtual void MakeAttack(R_Character target, Vector3 contact, float damage)
	{
		PhotonView.Get(target).RPC("RpcTakeDamage", PhotonTargets.All, PhotonNetwork.player.ID, contact, damage);
	}
	
	public virtual void TakeDamage(int source, Vector3 contact, float damage)
	{
		HP.x -= damage;
	}

	public virtual void Heal(float amount)
	{
		HP.x += amount;
		// Healing is capped at HP.y.
		if (HP.x > HP.y)
			HP.x = HP.y;
	}

	public virtual void Die()
	{
		HP.x = HP.y;
	}
}
