/*
 * Drives the player character's animation, orientation and impact sounds from its Rigidbody each
 * frame. Update casts a ray from the body toward gravity, blended with the motion direction when
 * airborne. It uses the result to pick idle, slide, fall or hurt clips and a target up-vector,
 * then slerps the visual character toward it. A landing faster than smallHurtImpactVelocity picks
 * a directional hurt clip by the dominant local axis of the hit. The public Play*Anim methods set
 * the state to eAnimDead, which stops Update after the facing flip until Respawn sets it back to
 * idle. A restarting coroutine cycles random idle clips.
 */
using System.Collections;
using UnityEngine;

public class PlayerAnim : MonoBehaviour
{

    /////////////////////////////////////////
	// Types 

	private enum EAnimationState
	{
		eAnimIdle = 0,
		eAnimSliding,
		eAnimFalling,
		eAnimHurt,
		eAnimDead,
		eAnimSpawn,
		eAnimWin
	}

	#region Public properties

    /////////////////////////////////////////
	// Declarations

	public GameObject character;		// Character to apply animation to
	/// <summary>
	/// Distance the visual character is placed along its own up from the physics body each frame.
	/// </summary>
	public float physicOffset = 2;

    /// <summary>
    /// Length of the ground-probe ray cast in Update.
    /// </summary>
    public float collideBottomRayLength = 1.1f;

    /// <summary>
    /// Multiplies Time.deltaTime to form the per-frame slerp fraction toward the target rotation.
    /// </summary>
    public int nRotationSpeed = 5;

	/// <summary>
	/// Last idle roll, compared with the new roll so an idle variant is not repeated.
	/// </summary>
	private float nOldAnim = -1;

    // Idle
	private string standAnim;			// Idle animation
	private string winPickaxeAnim;
	public string standAnim_1;
	public string standAnim_2;
	public string standAnim_3;
	public string standAnim_4;
	
	// Sliding
	public string slideSlowAnim;		// Sliding slowly animation
	public string slideFastAnim;		// Sliding fast animation
	
	// Falling
	public string fallAnim;		
	
	// Hurt
	public string hurtDownBigAnim;
	public string hurtDownSmallAnim;
	public string hurtUpBigAnim;
	public string hurtUpSmallAnim;
	public string hurtLeftBigAnim;
	public string hurtLeftSmallAnim;
	public string hurtRigthBigAnim;
	public string hurtRigthSmallAnim;
	public string hurtFrontBigAnim;
	public string hurtFrontSmallAnim;
	public string hurtBackBigAnim;
	public string hurtBackSmallAnim;
	
	// Dead
	public string deathAnim;
	
	// Win
	public string winAnim;
	public string winPickaxeAnim_1;
	public string winPickaxeAnim_2;
	public string winPickaxeAnim_3;
	public string winPickaxeAnim_4;
	public string winPickaxeAnim_5;
	public string winPickaxeAnim_6;
	public string killAnim;
	public string respawnAnim;

	public string waitStart;
	
	// animation thresholds
	public float slideSlowSpeed;
	public float slideFastSpeed;
	public float slideSpeedThreshold;
	/// <summary>
	/// Landing speeds mapped to the 0..1 range that chooses small or big hurt clips.
	/// </summary>
	public float smallHurtImpactVelocity;
	public float bigHurtImpactVelocity;
	public float slideSFXminVelocity;
	public float slideSFXmaxVelocity;
	#endregion

	#region Private properties
	private Transform camTrans;
	private Transform characterTrans;
	private Rigidbody characterRigid;

	private int layerEnv;

	private Vector3 LookDirection = Vector3.zero;

    // animations
	private EAnimationState animState;
	/// <summary>
	/// True once the ray has hit ground; the next hit after it turns false counts as a landing.
	/// </summary>
	private bool wasCollidingBottom;

	// impact
	private Vector3 previousVelocity;
	/// <summary>
	/// Until this time Update skips the ray and keeps the character aligned to lastHitNormal.
	/// </summary>
	private float hurtEndTime;
	private Vector3 lastHitNormal;

	private float slideSFXInitialVolume;
	private float slideSFXTargetVolume = 1.0f;

	private Quaternion deadDesiredRotation;


	private FabricManagerExt m_AudioManager;
	
	/// <summary>
	/// Set in LateUpdate and read by PlayHitSfx to pick the hit sound strength.
	/// </summary>
	private Vector3 m_lastVelocity;
	private Rigidbody m_Rigidbody;

	public FabricManagerExt.SoundEvent m_DieSfx = FabricManagerExt.SoundEvent.DigDie;
	public FabricManagerExt.SoundEvent m_HitHeavySfx = FabricManagerExt.SoundEvent.DigHitHeavy;
	public FabricManagerExt.SoundEvent m_HitMedSfx = FabricManagerExt.SoundEvent.DigHitMed;
	public FabricManagerExt.SoundEvent m_HitLightSfx = FabricManagerExt.SoundEvent.DigHitLight;



	#endregion

	#region Unity

	/// <summary>
	/// Without a character, Start logs and returns, so the cached transforms and audio settings
	/// stay unset.
	/// </summary>
	private void Start()
	{
		// Error if no character assigned
		if(character == null)
		{
			Debug.LogError("No character set in the PlayerAnim script of " + base.name);
			return;
		}

		camTrans = Camera.main.transform;
		characterTrans = character.transform;
		characterRigid = rigidbody;

		// set wrap mode
		character.animation.wrapMode = WrapMode.Loop;

		// start idle
		animState = EAnimationState.eAnimIdle;
		getRandomStandAnim(true);
		wasCollidingBottom = false;

		layerEnv = 1 << LayerMask.NameToLayer("Default");
		m_AudioManager = FabricManagerExt.Instance;
		m_Rigidbody = rigidbody;


		// The slide sound's configured volume is remembered and the source starts muted.
		slideSFXInitialVolume = audio.volume;
		audio.volume = 0.0f;
	}

	// Update is called once per frame
	private void Update()
	{
		// The facing direction follows the tile manager's flip side: z = -1 on the front, +1
		// otherwise.
		if(TileManager.Instance.CurrentFlip == "Front")
			LookDirection.z = -1;
		else
			LookDirection.z = 1;
		
		// Dead, kill, respawn and win all use this state, so the character stops reacting to
		// physics until Respawn.
		if(animState == EAnimationState.eAnimDead)
		{
			return;
		}

        RaycastHit hit;
        
		Quaternion targetRotation = Quaternion.FromToRotation(Vector3.up, -Physics.gravity);

        Vector3 testDirection;
        
		// In the air the probe points halfway between motion and gravity; moving along +x with
		// gravity along -y gives about (0.71, -0.71, 0).
		if(!wasCollidingBottom)
			testDirection = Vector3.Normalize(Vector3.Normalize(rigidbody.velocity) + Vector3.Normalize(Physics.gravity));
        else
            testDirection = Vector3.Normalize(Physics.gravity);


        LayerMask levelMask = 1 << LayerMask.NameToLayer("Tiles");

		// While a hurt clip is running, the ray test is skipped so landing and slide logic cannot
		// replace the hurt clip.
		if(animState == EAnimationState.eAnimHurt && Time.time < hurtEndTime)
		{
			targetRotation = Quaternion.LookRotation(LookDirection, lastHitNormal);
		}
		else if(Physics.Raycast(transform.position, testDirection, out hit, collideBottomRayLength, levelMask))
		{
			Debug.DrawRay(transform.position, testDirection * collideBottomRayLength, Color.green);

			// we are on the floor now
			if(!wasCollidingBottom)
			{
				wasCollidingBottom = true;

				// Speed is taken from last frame because this frame's velocity has already been
				// changed by the contact.
				float currVelocity = previousVelocity.magnitude;
				
				if(currVelocity > smallHurtImpactVelocity)
				{
					PlayHitSfx();

					animState = EAnimationState.eAnimHurt;

					// With small 5 and big 15, an impact of 10 gives 0.5 and 20 clamps to 1; only
					// 1 plays the big clip.
					float lerpValue = Mathf.Clamp((currVelocity - smallHurtImpactVelocity) / (bigHurtImpactVelocity - smallHurtImpactVelocity), 0.0f, 1.0f);
					
					// Points from the contact toward the body, then into the character's local
					// axes, so the dominant axis picks the hurt direction.
					Vector3 hitDirection = Vector3.Normalize(transform.position - hit.point);
					
					Vector3 localHitDirection = characterTrans.InverseTransformDirection(hitDirection);

					int greatestMagIndex = GetHighestComponentAbsolute(localHitDirection);
					float greatestValue = localHitDirection[greatestMagIndex];
					
					// the values for axes (x, y, z -> 0, 1, 2) don't match with the ordering in the PlayerAnim properties (down, up, left, right, front, back -> 0, 1, 2, 3, 4, 5)
					string bigAnim;
					string smallAnim;
					GetAnimName(greatestMagIndex, greatestValue, out bigAnim, out smallAnim);

					character.animation.Stop();
					
					if(lerpValue == 0.0f)
					{
						character.animation.Blend(smallAnim, 1.0f, 0.2f);
						// Hurt control ends 0.3 s before the clip does, so orientation and state
						// logic resume slightly early.
						hurtEndTime = Time.time + character.animation[smallAnim].length - 0.3f;
					}
					else if(lerpValue == 1.0f)
					{
						character.animation.Blend(bigAnim, 1.0f, 0.2f);
						hurtEndTime = Time.time + character.animation[hurtDownBigAnim].length - 0.3f; // choose this only by coincidence that all are the same duration
					}
					else
					{
						character.animation.Blend(smallAnim, 1.0f, 0.2f);
						hurtEndTime = Time.time + character.animation[smallAnim].length - 0.3f;
					}
					lastHitNormal = hit.normal;
				}
				else 
				{
					// play idle animation
					if(animState != EAnimationState.eAnimIdle)
					{
						animState = EAnimationState.eAnimIdle;
						getRandomStandAnim(true);
					}
				}

				// On landing the character is aligned to the surface normal.
				targetRotation = Quaternion.LookRotation(LookDirection, hit.normal);
			}
			// We are still on the floor
			else 
			{
				// compute speed
				if(rigidbody.velocity.magnitude > slideSlowSpeed)
				{
					// Play slide animation
					if(rigidbody.velocity.magnitude > slideFastSpeed)
					{
						character.animation.CrossFade(slideFastAnim);
					}
					else
					{
						character.animation.CrossFade(slideSlowAnim);
					}
					animState = EAnimationState.eAnimSliding;

					targetRotation = Quaternion.LookRotation(LookDirection, -Physics.gravity);
				}
				else
				{
					// play idle animation
					if(animState != EAnimationState.eAnimIdle)
					{
						animState = EAnimationState.eAnimIdle;
						getRandomStandAnim(true);
					}
					targetRotation = Quaternion.LookRotation(LookDirection, hit.normal);
				}
			}
		}
		else
		{
            // Before the camera has rotated from the start, the character holds the first idle
            // clip at a fixed 180° yaw. This returns before the velocity is stored and before the
            // rotation and position updates.
            if(CameraController.Instance.RotateFromStart == false)
            {
				character.animation.CrossFade(standAnim_1);
				characterTrans.localEulerAngles = new Vector3(0, 180, 0);
				return;
            }

			// not colliding any side
            Debug.DrawRay(transform.position, testDirection * collideBottomRayLength, Color.red);

            bool bSlow = false;
			float _x = Mathf.Abs(characterRigid.velocity.x);
			float _y = Mathf.Abs(characterRigid.velocity.y);
			// Only x and y speed count; velocity (1.5, 0.4) sums to 1.9, so it is treated as slow
			// and stays idle instead of falling.
			if(_x + _y < 2)
			{
				bSlow = true;
			}
			
            if(bSlow == false)
			{
				// Clearing the ground flag makes the next ray hit count as a landing and be
				// checked for hurt.
				wasCollidingBottom = false;
				if(animState != EAnimationState.eAnimFalling)
				{
					animState = EAnimationState.eAnimFalling;
					character.animation.CrossFade(fallAnim);
				}
			}
			else
			{
				if(animState != EAnimationState.eAnimIdle)
				{
					animState = EAnimationState.eAnimIdle;
					getRandomStandAnim(true);
				}
			}

			targetRotation = Quaternion.LookRotation(LookDirection, -Physics.gravity);
		}

		previousVelocity = rigidbody.velocity;
		
		// rotate smoothly to integrate well with rotation-establishing earthquakes and  with camera
		characterTrans.rotation = Quaternion.Slerp(characterTrans.rotation, targetRotation, Time.deltaTime * nRotationSpeed);
		// The visual character's position is set from the body, so it sits physicOffset along its
		// own tilted up.
		characterTrans.position = transform.position + characterTrans.up * physicOffset;
    }


	/// <summary>
	/// Runs after Update, so PlayHitSfx during Update reads the velocity stored at the end of the
	/// previous frame.
	/// </summary>
	private void LateUpdate()
	{
		// store this for when the character actually dies
		if(!m_Rigidbody)
		{
			m_Rigidbody = rigidbody;
		}
		
		m_lastVelocity = m_Rigidbody.velocity;
	}

	#endregion

	#region Private
	/// <summary>
	/// Strict comparison keeps the lower index on ties, and a zero vector returns 0 (x).
	/// </summary>
	private int GetHighestComponentAbsolute(Vector3 vector)
	{
		int greatestMagIndex = 0;
		float greatestMagnitude = 0.0f;
		for(int i = 0; i < 3; i++)
		{
			if(Mathf.Abs(vector[i]) > greatestMagnitude)
			{
				greatestMagnitude = Mathf.Abs(vector[i]);
				greatestMagIndex = i;
			}
		}

		return greatestMagIndex;
	}

	private void getRandomWinAnim()
	{
		// Integer Random.Range excludes the max, so this gives 0 to 5, one for each pickaxe variant.
		int nRand = Random.Range(0, 6);

		switch(nRand)
		{
		case 0:
			winPickaxeAnim = winPickaxeAnim_1;
			break;
		case 1:
			winPickaxeAnim = winPickaxeAnim_2;
			break;
		case 2:
			winPickaxeAnim = winPickaxeAnim_3;
			break;
		case 3:
			winPickaxeAnim = winPickaxeAnim_4;
			break;
		case 4:
			winPickaxeAnim = winPickaxeAnim_5;
			break;
		case 5:
			winPickaxeAnim = winPickaxeAnim_6;
			break;
		}
	}

	/// <summary>
	/// A repeated roll becomes 0, so variants 2 to 4 never play twice in a row, but the first clip
	/// can. bFirst true cross-fades and false plays at once. Restarting the coroutine keeps a
	/// single timer, and nothing happens unless the state is idle.
	/// </summary>
	private void getRandomStandAnim(bool bFirst)
	{
		if(animState == EAnimationState.eAnimIdle)
		{
			// Gives 0 to 8; rolls 0-5 all pick the first clip, so it plays about two thirds of the
			// time.
			int nRand = Random.Range(0, 9);

			if(nRand == nOldAnim)
			{
				nRand = 0;
			}
			nOldAnim = nRand;

			switch(nRand)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				standAnim = standAnim_1;
				break;
			case 6:
				standAnim = standAnim_2;
				break;
			case 7:
				standAnim = standAnim_3;
				break;
			case 8:
				standAnim = standAnim_4;
				break;
			}
			
			if(!bFirst)
			{
				character.animation.Play(standAnim);
			}
			else
			{
				character.animation.CrossFade(standAnim);
			}

			StopCoroutine("WaitForIdleDelay");
			StartCoroutine("WaitForIdleDelay");
		}
	}

	/// <summary>
	/// Negative x maps to left and positive to right, positive y to down, and positive z to back.
	/// Unknown axes log an error and fall back to the down clips.
	/// </summary>
	private void GetAnimName(int axis, float value, out string bigAnim, out string smallAnim)
	{
		switch(axis)
		{
			case(0): // x
				if(value < 0)
				{
					bigAnim = hurtLeftBigAnim;
					smallAnim = hurtLeftSmallAnim;
				}
				else
				{
					bigAnim = hurtRigthBigAnim;
					smallAnim = hurtRigthSmallAnim;
				}
				break;
			case(1): // y
				if(value > 0)
				{
					bigAnim = hurtDownBigAnim;
					smallAnim = hurtDownSmallAnim;
				}
				else
				{
					bigAnim = hurtUpBigAnim;
					smallAnim = hurtUpSmallAnim;
				}
				break;
			case(2): //z
				if(value > 0)
				{
					bigAnim = hurtBackBigAnim;
					smallAnim = hurtBackSmallAnim;
				}
				else
				{
					bigAnim = hurtFrontBigAnim;
					smallAnim = hurtFrontSmallAnim;
				}
				break;
			default:
				Debug.LogError("GetAnimName invalid axis: " + axis);
				bigAnim = hurtDownBigAnim;
				smallAnim = hurtDownSmallAnim;
				break;
		}
	}
	#endregion


	/////////////////////////////////////////
	// Methodes

	public float PlayKillAnim()
	{
		m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.RaiderAttack, gameObject, 0.0f);
		// Play kill animation
		character.animation[killAnim].wrapMode = WrapMode.Once;
		character.animation.CrossFade(killAnim, 0.3f, PlayMode.StopSameLayer);
		animState =  EAnimationState.eAnimDead;
		return character.animation[killAnim].length;
	}

	public float PlayDieAnim(GameObject i_DieVortex)
	{
		HUDGameScreen.Instance.PlayHeartBeatSfx(false);
		m_AudioManager.PlaySFX_3D(m_DieSfx, i_DieVortex, 0.0f);
		m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.DigOut, i_DieVortex, 0.3f);
		HurtFx();
		// Play dead animation
		character.animation[deathAnim].wrapMode = WrapMode.Once;
		character.animation.CrossFade(deathAnim, 0.3f, PlayMode.StopSameLayer);
		animState =  EAnimationState.eAnimDead;
	
		// The rotation toward the camera's z plane is computed with LookAt and stored in
		// deadDesiredRotation, then the character's real rotation is restored.
		Quaternion savedRotation = characterTrans.rotation;
		
		Vector3 dest = characterTrans.position;
		dest.z = camTrans.position.z;
		characterTrans.LookAt(dest, camTrans.up);
		
		deadDesiredRotation = characterTrans.rotation;
		characterTrans.rotation = savedRotation;


		return character.animation[deathAnim].length;
	}

	/// <summary>
	/// Besides the death-style setup, the character is snapped to a 180° local yaw and the dig-in
	/// sound plays 0.3 s delayed.
	/// </summary>
	public float PlayRespawnAnim()
	{
		// Play respawn animation
		character.animation[respawnAnim].wrapMode = WrapMode.Once;
		character.animation.CrossFade(respawnAnim, 0.3f, PlayMode.StopSameLayer);
		animState =  EAnimationState.eAnimDead;
		
		Quaternion savedRotation = characterTrans.rotation;
		
		Vector3 dest = characterTrans.position;
		dest.z = camTrans.position.z;
		characterTrans.LookAt(dest, camTrans.up);
		
		deadDesiredRotation = characterTrans.rotation;
		characterTrans.rotation = savedRotation;

		characterTrans.localEulerAngles = new Vector3(0, 180, 0);
		m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.DigIn, gameObject, 0.3f);

		return character.animation[respawnAnim].length;
	}

	public void HurtFx()
	{
		// The effect prefab is loaded and spawned at the body's position on every call.
		GameObject fx = Instantiate(Resources.Load("FX/FX_smallHurt")) as GameObject;
		fx.transform.position = this.gameObject.transform.position;
	}

	public void HurtAnim()
	{
		m_AudioManager.PlaySFX_3D(m_HitHeavySfx, gameObject, 0.0f);

		HurtFx();

		// Play hurt animation
		character.animation.Blend(hurtUpBigAnim, 1.0f, 0.2f);
		// Unlike landings, the hold lasts 0.1 s past the clip and keeps the normal from the
		// previous landing.
		hurtEndTime = Time.time + character.animation[hurtUpBigAnim].length + 0.1f; // choose this only by coincidence that all are the same duration

		animState = EAnimationState.eAnimHurt;
	}

	/// <summary>
	/// Returning to idle lets Update drive animation again; this does not start an idle clip.
	/// </summary>
	public void Respawn()
	{
		animState =  EAnimationState.eAnimIdle;
	}

	/// <summary>
	/// A vortex effect spawns at the body. The win clip plays once and its length is returned; pos
	/// and pickaxe are not read here.
	/// </summary>
	public float PlayWinAnim(Vector3 pos, bool pickaxe)
	{
		// Play win animation
		character.animation[winAnim].wrapMode = WrapMode.Once;
		character.animation.CrossFade(winAnim, 0.3f, PlayMode.StopSameLayer);


		animState =  EAnimationState.eAnimDead;

        Quaternion savedRotation = characterTrans.rotation;

        GameObject fx = Instantiate(Resources.Load("FX/FX_VortexEndLevel")) as GameObject;
		fx.transform.position = this.gameObject.transform.position;
		
		Vector3 dest = characterTrans.position;
		dest.z = camTrans.position.z;
		characterTrans.LookAt(dest, camTrans.up);
				
		deadDesiredRotation = characterTrans.rotation;
		characterTrans.rotation = savedRotation;
        
        return character.animation[winAnim].length;
	}


	// Idle

	private IEnumerator WaitForIdleDelay()
	{
		yield return new WaitForSeconds(character.animation[standAnim].length);
		getRandomStandAnim(false);
	}

	private void PlayHitSfx()
	{
		// Uses |x| + |y|: 10 or below is light, 20 or below is medium, higher is heavy. For
		// example (8, -9) sums to 17 and gives medium.
		float speed = Mathf.Abs(m_lastVelocity.x) + Mathf.Abs(m_lastVelocity.y); 
		
		FabricManagerExt.SoundEvent sfx = m_HitHeavySfx;
		if(speed <= 10)
			sfx = m_HitLightSfx;
		else if(speed <= 20)
			sfx = m_HitMedSfx;
		
		m_AudioManager.PlaySFX_3D(sfx, gameObject, 0.0f);
	}
}
