/*
 * Character logic shared by the player and by non-player characters (m_isPlayer false), covering
 * hit points, hurt invulnerability, death and spawning. Damage arrives through Die, which either
 * hurts the player and starts a blinking invulnerability window run by FixedUpdate and two chained
 * coroutines, or kills the object and, after the death animation, shows the fail popup for the
 * player or destroys a non-player. Spawning runs RespawnStart, WaitForSpawnDelay and RespawnDone,
 * and only the player at start does this. Animations run while the rigidbody is frozen, and a
 * coroutine releases it.
 */
using UnityEngine;
using System.Collections;

public class InteractiveObjectPlayer : InteractiveObjectBase
{
	public bool m_isPlayer = true;

	public int m_Hp = 2;
	public float m_InvulnerabilitySlowTickTime = 2.0f;
	public float m_InvulnerabilityFastTickTime = 1.0f;
	public float respawnDelay;
	
	private Transform respawnPoint;
	private PlayerAnim playerAnim;
	
	private float totalRespawnDelay;
	private float totalKillDelay;
	private float totalSpawnDelay;

    Vector3 mTargetVelocity = Vector3.zero;
	
	public GameObject rigidBodyGameObject;
	Rigidbody mRefRigidbody;
	
	private bool m_Invulnerability;
	private int m_InvulnerabilityTimeDone;
	
	private int mTotalHP;

	public int TotalHP
	{
		get{ return mTotalHP; }
	}

	private Color m_ActiveColor = new Color(1f, 0f, 0f, 1f);
	private Color m_InactiveColor = new Color(1f, 1f, 1f, 1f);
	public GameObject m_BackShadow;
	public GameObject m_FrontShadow;
	
	public SkinnedMeshRenderer m_PlayerMesh;
	Material m_PlayerMateria;
	bool bEffectOn = false;
	bool bEffectFast = false;
	int nColorTimerDone = 0;
	/// <summary>
	/// Blink periods are counted in FixedUpdate steps: the colour toggles every 4 steps in the fast
	/// phase and every 10 in the slow phase.
	/// </summary>
	int nColorTimerFastTODO = 4;
	int nColorTimerSlowTODO = 10;

	protected override void CustomStart ()
	{
		mTotalHP = m_Hp;
		mRefRigidbody = rigidbody;

		if (m_PlayerMesh != null)
		{
			m_PlayerMateria = m_PlayerMesh.material;
		}

		GameObject go = GameObject.Find("RespawnPoint");
		
		if (go == null)
		{
			Debug.LogError("Can't find the RespawnPoint.");
		}
		else
		{
			respawnPoint = go.transform;
		}
		
		playerAnim = (PlayerAnim)GetComponent(typeof(PlayerAnim));

		if (playerAnim == null)
		{
			Debug.LogError("Can't find PlayerAnim component on Object: " + this.name);
		}
		
		if(m_isPlayer)
		{
			// Only the player shows the help popup and plays the spawn sequence; each non-player
			// raises the kindness counter, which Die lowers again when that object is killed.
			GameMaster.Instance.ForeceHelpPopup ();
			RespawnStart();
		}else{
			GameMaster.Instance.m_UnlockAchievementBeKind++;
		}

		TileManager.Instance.AddLayouToFlip(this, false);

		ShowFront ();
	}

	public override void ShowFront(){
		if(m_BackShadow){
			m_BackShadow.SetActive(false);
		}
		if(m_FrontShadow){
			m_FrontShadow.SetActive(true);
		}
	}
	public override void ShowBack(){
		if(m_BackShadow){
			m_BackShadow.SetActive(true);
		}
		if(m_FrontShadow){
			m_FrontShadow.SetActive(false);
		}
	}

	/// <summary>
	/// Only a player-flagged object reacts: touching another InteractiveObjectPlayer costs this
	/// object one hit and tells the other one it made a kill, which starts its kill animation if
	/// this object's typeID is 0.
	/// </summary>
	public virtual void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);
		if(m_isPlayer){
			InteractiveObjectPlayer otherPlayer = (InteractiveObjectPlayer)collision.gameObject.GetComponent(typeof(InteractiveObjectPlayer));
			
			if (otherPlayer != null)
			{
				Die(1);
				otherPlayer.KilledOther(this);
			}
		}
	}
	
	private void FixedUpdate()
	{
		if (this.mRefRigidbody && !this.mRefRigidbody.isKinematic )
        {
            // Tiny drift is damped: an axis whose speed is below 0.025 is zeroed, e.g. (0.02, -3)
            // becomes (0, -3); since mTargetVelocity.z is never set, these writes also zero the z
            // speed.
            if (Mathf.Abs(this.mRefRigidbody.velocity.x) < 0.025f)
            {
                this.mTargetVelocity.x = 0.0f;
                this.mTargetVelocity.y = this.mRefRigidbody.velocity.y;
                this.mRefRigidbody.velocity = this.mTargetVelocity;
            }

            if (Mathf.Abs(this.mRefRigidbody.velocity.y) < 0.025f)
            {
                this.mTargetVelocity.x = this.mRefRigidbody.velocity.x;
                this.mTargetVelocity.y = 0.0f;
                this.mRefRigidbody.velocity = this.mTargetVelocity;
            }
        }
			
		if (m_Invulnerability)
		{
			// The tint toggles between red and white each time the step counter reaches the
			// current period; Die resets the counter and starts on red.
			nColorTimerDone++;
			if(bEffectFast){
				if(nColorTimerDone >= nColorTimerFastTODO){
					nColorTimerDone = 0;
					if(bEffectOn){
						bEffectOn = false;
					}else{
						bEffectOn = true;
					}
					SetMeshColor(bEffectOn);
				}
			}else{
				if(nColorTimerDone >= nColorTimerSlowTODO){
					nColorTimerDone = 0;
					if(bEffectOn){
						bEffectOn = false;
					}else{
						bEffectOn = true;
					}
					SetMeshColor(bEffectOn);
				}
			}
		}
	}
	void SetMeshColor(bool bActive){
		if (m_PlayerMateria != null)
		{
			if(bActive){
				m_PlayerMateria.color = m_ActiveColor;
			}else{
				m_PlayerMateria.color = m_InactiveColor;
			}
		}
	}
	
	void RespawnStart()
	{
		if (respawnPoint == null)
		{
			Debug.LogError("Can't find the RespawnPoint.");
		}
		
		gameObject.transform.position = respawnPoint.position;
		gameObject.transform.rotation = Camera.main.transform.rotation;
		
		// The state stays dead during the spawn animation, so the death branch of Die skips its
		// effects until RespawnDone sets it back to normal.
		state = InteractiveObjectState.eStateDead;
		
		//Particle Fx
		GameObject goFx = Instantiate(Resources.Load("FX/FX_VortexSpawn") as GameObject) as GameObject;
		goFx.transform.position = respawnPoint.position;
		
		// Cancels a pending death timer started by name, so an earlier death cannot show the fail
		// popup or destroy the object after spawning.
		StopCoroutine("WaitForRespawnDelay");
		
		if (this.mRefRigidbody && !this.mRefRigidbody.isKinematic)
        {
			mRefRigidbody.useGravity = false;
			rigidbody.velocity = Vector3.zero;
		}
		
		totalSpawnDelay = playerAnim.PlayRespawnAnim();

		StartCoroutine("WaitForSpawnDelay");
	}

	void RespawnDone()
	{
		GameMaster.Instance.PlayerSpawn = true;
		// Hit points are refilled to the inspector value saved in CustomStart.
		m_Hp = mTotalHP;
		if(m_isPlayer){
			HUDGameScreen.Instance.Lifes = m_Hp;
		}
		mRefRigidbody.useGravity = true;
		playerAnim.Respawn();

		state = InteractiveObjectState.eStateNormal;
	}

	public override void Die(int killerType)
	{				
		if (!m_Invulnerability)
		{
			// Death branch: non-players die on any hit, players only once m_Hp is below 1. With
			// m_Hp 2 a player is hurt to 1, then to 0, and the third hit kills, leaving the HUD at
			// -1.
			if(!m_isPlayer ||  m_Hp < 1){

				if(!m_isPlayer && state != InteractiveObjectState.eStateDead && GameMaster.Instance.CurrentTimer <= 30.0f){
					// thief kill with less then 30s
					QuantityBasedStruct achData = new QuantityBasedStruct(AchievementConfig.ITEM.THIEFKILL, 1, 0);
					AchievementManager.Instance.Notify(AchievementConfig.TYPE.QUANTITY_BASED, achData);
				}

				if(!m_isPlayer && state != InteractiveObjectState.eStateDead){
					GameMaster.Instance.m_UnlockAchievementBeKind--;	// evil thief not kind
				}

				m_Hp--;
				if(m_isPlayer){
					HUDGameScreen.Instance.Lifes = m_Hp;
				}

				// Effects, score and the delayed popup or destruction run once; further hits while
				// dead only lower m_Hp.
				if (state != InteractiveObjectState.eStateDead)
				{
					if (this.mRefRigidbody && !this.mRefRigidbody.isKinematic)
                    {
						mRefRigidbody.useGravity = false;
						rigidbody.velocity = Vector3.zero;
					}
					
					//Particle Fx
					GameObject goFx = Instantiate(Resources.Load("FX/FX_VortexDeath") as GameObject) as GameObject;
					goFx.transform.position = gameObject.transform.position;
					
					// The wait before the popup or destruction is the death animation length plus
					// respawnDelay.
					totalRespawnDelay = playerAnim.PlayDieAnim(goFx) + respawnDelay;
									
					state = InteractiveObjectState.eStateDead;
					
					PlayerInfo thePlayerInfo = gm.GetPlayerInfo();
					thePlayerInfo.AddScore(valueOnDestroy, transform.position,GameMaster.ScoreType.Traps);

					if(m_isPlayer){
						GameMaster.Instance.StopChrono ();
					}
					
					mRefRigidbody.useGravity = false;
					mRefRigidbody.isKinematic = true;
					StartCoroutine("WaitForRespawnDelay");
				}
			}else{
				playerAnim.HurtAnim();
				m_Hp--;
				if(m_isPlayer){
					HUDGameScreen.Instance.Lifes = m_Hp;
				}

				// Invulnerability lasts m_InvulnerabilitySlowTickTime with a slow blink, then
				// m_InvulnerabilityFastTickTime with a fast one, 3 seconds in all with the
				// defaults, before vulnerable() clears it.
				m_Invulnerability = true;
				nColorTimerDone = 0;
				bEffectOn = true;
				bEffectFast = false;
				SetMeshColor(bEffectOn);

				giveDirection();
				StartCoroutine("WaitForInvulnerability");
			}
		}
	}
	
	void HurryUpVulnerability()
	{
		bEffectFast = true;
		StartCoroutine("WaitForInvulnerabilityFast");
	}

	void KilledPlayer()
	{
		GameMaster.Instance.DieReason = GameMaster.DieType.Die_Hp;
		PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.FailLevelPopup);
	}
	
	public override void KilledOther(InteractiveObjectBase victimIO)
	{
		Debug.Log ("Kill otter");
		// Only a victim with typeID 0 triggers the kill animation; the body stays frozen until
		// WaitForKillDone calls deKillMode.
		if (victimIO.typeID == 0)
        {
			mRefRigidbody.useGravity = false;
			mRefRigidbody.isKinematic = true;
			
			totalKillDelay = playerAnim.PlayKillAnim();
			StartCoroutine("WaitForKillDone");
		}
	}

	void deKillMode(){
		mRefRigidbody.useGravity = true;
		mRefRigidbody.isKinematic = false;
	}

	void giveDirection(){
		Vector3 acceleration_Vector;

		// The upward push is 0.35 of reversed gravity, about 3.4 up with gravity (0, -9.81, 0);
		// integer Random.Range excludes its maximum, so x gains -3 to 2 and y gains -1 to 2.
		acceleration_Vector = Physics.gravity * -0.35f;
		
		acceleration_Vector.x += Random.Range(-3, 3);
		acceleration_Vector.y += Random.Range(-1, 3);

		mRefRigidbody.velocity = acceleration_Vector;
	}
	void vulnerable(){
		bEffectOn = false;
		SetMeshColor(bEffectOn);
		// perform a refresh of rigidbody.detectCollisions
		mRefRigidbody.detectCollisions = false;
		mRefRigidbody.detectCollisions = true;
		m_Invulnerability = false;
	}
	
	IEnumerator WaitForRespawnDelay()
	{
		// Player death ends at the fail popup here rather than a respawn; non-players are removed
		// from the scene.
		yield return new WaitForSeconds(totalRespawnDelay);
		if(m_isPlayer){
			KilledPlayer();
		}else{
			Destroy(this.gameObject);
		}
	}
	
	IEnumerator WaitForInvulnerability()
	{
		yield return new WaitForSeconds(m_InvulnerabilitySlowTickTime);
		HurryUpVulnerability();
	}

	IEnumerator WaitForInvulnerabilityFast()
	{
		yield return new WaitForSeconds(m_InvulnerabilityFastTickTime);
		vulnerable();
	}
	
	IEnumerator WaitForKillDone()
	{
		yield return new WaitForSeconds(totalKillDelay);
		deKillMode();
	}
	
	IEnumerator WaitForSpawnDelay()
	{
		yield return new WaitForSeconds(totalSpawnDelay);
		RespawnDone();
	}
}
