/*
 * Attack object that damages any Undead whose TargetPart colliders it touches. An overlap sphere
 * of Radius at Start catches targets already in range, and the collision, trigger and particle
 * callbacks catch later ones.
 */
using UnityEngine;

public class PlayerAttack : MonoBehaviour
{
	public Vector2 Damage;
	public float Radius;
	[HideInInspector] public int playerID;
	
	void MakeAttack(Undead target, Vector3 contact)
	{
		// Every client runs these physics callbacks, so only the client whose player ID matches
		// playerID sends damage. It rolls between Damage.x and Damage.y and sends the result
		// through that player's R_RemotePlayer tag object.
		if (PhotonNetwork.player.ID == playerID)
		{
			R_RemotePlayer player = PhotonNetwork.player.TagObject as R_RemotePlayer;
			float damage = Random.Range(Damage.x, Damage.y);
			player.MakeAttack(target, contact, damage);
		}
	}
	
	public void Start()
	{
		Collider[] hitColliders = Physics.OverlapSphere (transform.position, Radius);
		
		for (int i = 0; i < hitColliders.Length; i++)
		{
			TargetPart part = hitColliders[i].gameObject.GetComponent<TargetPart>();
			if (part != null) 
			{
				print ("Hit TargetPart");
				MakeAttack(hitColliders [i].GetComponentInParent<Undead> (), hitColliders[i].transform.position);
			}
		}
	}

    public void OnCollisionEnter(Collision other)
	{
		TargetPart part = other.collider.GetComponent<TargetPart>();
		print ("Hit " + other.collider.name);
		if (part != null) 
		{
			// The first contact point marks where the hit landed.
			MakeAttack(other.collider.GetComponentInParent<Undead> (), other.contacts[0].point);
		}
	}
	
	public void OnTriggerEnter(Collider other)
	{
		TargetPart part = other.GetComponent<TargetPart>();
		print ("Hit " + other.GetComponent<Collider>().name);
		if (part != null) 
		{
			MakeAttack(other.GetComponentInParent<Undead> (), other.transform.position);
		}
    }
	
	public void OnParticleCollision(GameObject other)
    {
		TargetPart part = other.GetComponent<TargetPart>();
		print ("Hit " + other.GetComponent<Collider>().name);
		if (part != null) 
		{
			MakeAttack(other.GetComponentInParent<Undead> (), other.transform.position);
		}
	}	
}
