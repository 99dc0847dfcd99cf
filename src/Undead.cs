/*
 * Networked enemy that walks toward a target through a NavMeshAgent fed by the animator's root
 * motion. The PhotonView owner picks targets by threat score, choosing among visible players and
 * the main gate. It syncs the choice as attackPlayerID, where -2 means the gate and -1 means none,
 * and other clients resolve that ID to a player object. Update turns the target into a navigation
 * destination and toggles the animator's Stop flag. Damage lowers HP, and on the owner a kill
 * gives XP to the killer. Dying disables colliders and decrements the spawn count; LevelDirector's
 * KillAll kills every listening undead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Undead: R_Character
{
	public bool Dying;

	[Header("Stats")]
    public Vector2 RandomHP;
    public Vector2 RandomScale;
    public Vector2 Speed;
    public float FloorHeight;

	[Header("Attack")]
	public float StopDistance;
	public float MoveDistance;
	public ParticleSystem HitFire;
	public ParticleSystem KillFire;
	public Transform Heart;

	[Header("Testing")]
	public Transform TestTarget;

	[Header("Take Damage")]
	public float CoolDownTime = 0.4f;

	/// <summary>
	/// -1 means no target, -2 means the main gate, and any other value is a Photon player ID.
	/// </summary>
	private int attackPlayerID = -1;
	private RemoteBattlePlayer attackTarget;
	/// <summary>
	/// Time a valid target has been held; targets are re-evaluated after 2 seconds.
	/// </summary>
	private float reaquireTargetTimer;

	private NavMeshAgent navAgent;
	protected Animator anim;

	protected Vector3 targetPos;

	void OnEnable()
	{
		// listen for level events
		if(LevelDirector.Instance != null)
			LevelDirector.Instance.KillAll += onKillAll;
	}
	
	void OnDisable()
	{
		// stop listening for level events
		if(LevelDirector.Instance != null)
			LevelDirector.Instance.KillAll -= onKillAll;
	}
	
	void OnDestroy()
	{
		// stop listening for level events
		if(LevelDirector.Instance != null)
			LevelDirector.Instance.KillAll -= onKillAll;
	}

	public void OnPhotonInstantiate(PhotonMessageInfo info) {
		// An instance created more than 2 seconds before it arrived starts straight in the "Start"
		// state. The animator is fetched here because Start may not have run yet.
		if (PhotonNetwork.time - info.timestamp > 2) {
			if (anim == null) anim = GetComponent<Animator>();
			anim.Play("Start");
		}
	}

	protected override void Start()
	{
		// init HP
		this.HP.y = Random.Range (this.RandomHP.x, this.RandomHP.y);
		// XP is a tenth of the rolled HP, rounded; for example, HP 87 gives 9.
		this.XP = Mathf.RoundToInt(this.HP.y * 0.1f);
		// init random scale
		transform.localScale = Vector3.one * Random.Range (this.RandomScale.x, this.RandomScale.y);
		this.attackPlayerID = -1;

		base.Start();

		this.anim = GetComponent<Animator>();
		// Root motion also drives movement, so this random factor scales walking speed as well as
		// animation speed.
		this.anim.speed = this.anim.speed * Random.Range (this.Speed.x, this.Speed.y);

		this.anim.SetBool ("Mirror", Random.value > 0.5f);
		this.anim.SetFloat ("Offset", Random.value);
		// The integer Range returns 0, 1 or 2, and CeilToInt leaves those unchanged.
		this.anim.SetInteger ("WalkType", Mathf.CeilToInt (Random.Range (0, 3)));
		this.anim.SetInteger ("AttackType", Mathf.CeilToInt (Random.Range (0, 3)));
		this.navAgent = GetComponent<NavMeshAgent>();
	}

	protected virtual void Update()
	{
		bool hasTarget = false;

		// A test target bypasses all networked targeting.
		if(TestTarget)
		{
			this.targetPos = TestTarget.position;
			hasTarget= true;
		}
		else
		{
			// Only the owner picks targets. Other clients rebuild attackTarget from the synced ID
			// whenever the cached player does not match it, and drop it when the ID says none.
			if(PhotonView.Get (this).isMine)
				AquireTarget();
			else if(this.attackPlayerID != -1 && this.attackPlayerID != -2 && (attackTarget == null || attackTarget.playerID != attackPlayerID))
			{
				Debug.LogError(4);
				PhotonPlayer player = PhotonPlayer.Find(this.attackPlayerID);
				if(player != null)
					this.attackTarget = player.TagObject as RemoteBattlePlayer;
			}
			else if(this.attackPlayerID == -1)
				this.attackTarget = null;
			
			// set target
			if(this.attackPlayerID == -2)
			{
				this.targetPos = LevelDirector.Instance.MainGate.transform.position;
				hasTarget = true;
			}
			else if(this.attackTarget != null)
			{
				this.targetPos = this.attackTarget.transform.position;
				hasTarget = true;
			}
		}

		// With no target the undead stops in place and skips the navigation update; a zero
		// targetPos tells subclasses there is none.
		if (hasTarget == false) {
			GetComponent<Animator>().SetBool("Stop", true);
			this.targetPos = Vector3.zero;
			return;
		}

		if(navAgent.enabled)
		{
			navAgent.destination = targetPos;
		}

		// target distance
		float targetDist = new Vector3(transform.position.x - this.targetPos.x, 0, transform.position.z - this.targetPos.z).magnitude;
		
		// when close, attack > stop moving
		if(targetDist < this.StopDistance)
		{
			GetComponent<Animator>().SetBool("Stop", true);
		}

		// when far, move > better search
		if(targetDist > this.MoveDistance)
		{
			GetComponent<Animator>().SetBool("Stop", false);
		}
	}

	//NavAgent + Animator
	void OnAnimatorMove()
	{
		// The agent follows the root-motion step rather than moving the body itself. The body
		// faces the agent's desired direction once it is non-negligible.
		navAgent.velocity = anim.deltaPosition / Time.deltaTime;
		if (navAgent.desiredVelocity.magnitude > 0.001f)
			transform.rotation = Quaternion.LookRotation (navAgent.desiredVelocity);
	}

	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnPhotonSerializeView(stream, info);
		// The owner writes its chosen ID, and other clients read it into the same field.
		stream.Serialize(ref this.attackPlayerID);
	}
	
	/// <summary>
	/// Scores a player, or the gate when given null, as 1 over distance to the power 1.2, so nearer
	/// scores higher. The gate gets 5 added to its distance: at 10 away, a player scores about
	/// 0.063 and the gate about 0.039. A target above height 4 returns -1 unless this is an
	/// UndeadBoss.
	/// </summary>
	protected virtual float ComputeTargetThreat(RemoteBattlePlayer player)
	{
		//distance 
		float distance;
		float targetHeight = 0;   //height

		if (player == null) {
			distance = Vector3.Distance (transform.position, LevelDirector.Instance.MainGate.transform.position) + 5;
		} else {
			distance = Vector3.Distance (transform.position, player.transform.position);
			targetHeight = player.transform.position.y;
		}
		if (targetHeight > 4 && !(this is UndeadBoss)) {
			return -1;
		}

		return (1 / Mathf.Pow(distance, 1.2f));
	}

	void AquireTarget()
	{
		// A held gate, or a held player that is still visible and matches the synced ID, is kept
		// for 2 seconds before scores are compared again.
		bool hasTarget = this.attackPlayerID == -2  
						|| (this.attackTarget != null 
						&& this.attackTarget.playerID == this.attackPlayerID 
						&& this.attackTarget.hidden == false);

		if (hasTarget && reaquireTargetTimer < 2.0f) {
			reaquireTargetTimer += Time.deltaTime;
			return;
		} else {
			reaquireTargetTimer = 0;
		}

		float topThreat = 0f;

		foreach(RemoteBattlePlayer rbp in LevelDirector.Instance.GetPlayerEnumerable()) {
			if (rbp.hidden)
				continue;

			float threat = this.ComputeTargetThreat(rbp);
			
			// Only strictly higher scores win, so ties keep the earlier player and scores of 0 or
			// below are never chosen.
			if(threat > topThreat)
			{
				topThreat = threat;
				this.attackPlayerID = rbp.playerID;
				this.attackTarget = rbp;
			}
		}

		// In this class the gate score is always positive, so the gate is chosen whenever no
		// player outscores it. The -1 branch below is reached only when an override scores the
		// gate at 0 or lower.
		if(this.ComputeTargetThreat(null) > topThreat)
		{
			this.attackPlayerID = -2;
			this.attackTarget = null;
		}
		else if(topThreat == 0f)
		{
			this.attackPlayerID = -1;
			this.attackTarget = null;
		}
	}

	public void ChangeAttackType()
	{
		// Draws a new attack variant from 0 to 2.
		this.GetComponent<Animator> ().SetInteger ("AttackType", Mathf.CeilToInt (Random.Range (0, 3)));
	}

	public void OnClick(){


	}

	/// <summary>
	/// The currently selected UI object gets a delayed check through Revive after CoolDownTime. An
	/// "Attack" interaction is then sent from the local player at this undead's position.
	/// </summary>
	public void takedamage(){

		GameObject selected = EventSystem.current.currentSelectedGameObject;
		if(selected){
			StartCoroutine(Revive(selected,CoolDownTime));
		}
		Vector3 cursorPosition = LocalPlayer.Instance.GetCursorPosition();

		Debug.LogError("iamtakedamage");
		LocalPlayer.Instance.SendInteraction("Attack", this.gameObject, this.transform.position);
	}

	/// <summary>
	/// The Dying flag makes this run once. The default zero contact spawns no fire effect.
	/// </summary>
	public void Die(Vector3 contact = new Vector3())
	{
		if(this.Dying == true)
			return;
		
		this.Dying = true;
		
		this.AnimateHit(contact, true);
		LevelDirector.Instance.SpawnInv.DecrementCount(gameObject);
		
		foreach(Collider collider in GetComponentsInChildren<Collider>())
		{
			collider.enabled = false;
		}
	}

	public override void TakeDamage (int source, Vector3 contact, float damage)
	{
			

		// HP drops even when the undead is already dying, before the guard below.
		this.HP.x -= damage;
		
		if(this.Dying == true)
			return;
		
		// Only HP strictly below zero kills; exactly 0 plays a hit.
		if(this.HP.x < 0)
		{
			// has been killed
			if (source >= 0 && PhotonView.Get(this).isMine) {
				PhotonPlayer player = PhotonPlayer.Find(source);
				// A killer who has left the room gains nothing.
				if (player != null) {
					print("Killed by: " + player.name);
					player.AddXP(this.XP);
				}
			}
			Die(contact);
		}
		else
		{
			this.AnimateHit(contact, false);
		}
		
	}

	
	void AnimateHit(Vector3 contact, bool killed)
	{
		if(killed)
			this.GetComponent<Animator>().SetTrigger("Die");
		else
			this.GetComponent<Animator>().SetTrigger("Hit");
		
		// A zero contact, as passed from onKillAll, skips the particle effect.
		if(contact != Vector3.zero)
			Instantiate(killed ? this.KillFire : this.HitFire, contact, Quaternion.identity);
	}


	private void onKillAll()
	{
		this.Die();
	}

	/// <summary>
	/// After t seconds, reactivates g if this undead still has HP. Otherwise it triggers the death
	/// animation and destroys g two seconds later.
	/// </summary>
	private IEnumerator Revive(GameObject g ,float t){
		yield return new WaitForSeconds(t);
		if(HP.x > 0){
			g.SetActive(true);
		}
		else{
			anim.SetTrigger("Die");
			Destroy(g,2f);
		}
	}
}
