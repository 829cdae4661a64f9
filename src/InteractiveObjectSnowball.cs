/*
 * Drives a snowball that grows while rolling over snow patches, shrinks slowly on other surfaces,
 * and kills players by crushing or ramming once it is big enough. CustomStart locks the rigidbody
 * to the chosen movement axes. Trigger callbacks set per-step flags that FixedUpdate consumes to
 * rescale the ball and to start or stop a roll sound shared through GameMaster. Collision
 * callbacks go through detectCrush, which checks size, a short skip window, wall impacts for hit
 * sounds and kill conditions. After a kill it marks the ball stuck, and FixedUpdate clears that
 * flag a few steps later.
 */
using UnityEngine;
using System.Collections.Generic;
using Fabric;

public class InteractiveObjectSnowball : InteractiveObjectBase
{
	/// <summary>
	/// Type IDs that ValidateKill treats as crushable; any type not listed is accepted without a
	/// physics check.
	/// </summary>
	public int[] crushableObjectsID;
	
	
	
	public bool mMoveAxis_X = true;
	public bool mMoveAxis_Y = false;
	
	public bool m_TouchKill = false;
	public bool m_CAN_CRUSH = false;
	public bool m_CAN_RAM = false;
	
	public float m_CRUSH_MIN_SPEED = 4.0f;
	
	public float m_RAM_DIFF_SPEED = 8.0f;
	public float m_RAM_KILL_SPEED = 8.0f;
	
	public float nCrushImpactSpeed = 0.1f;
	
	private bool bIsStuck = false;
	private int nLastTimeStuck = 0;
	
	private Vector3 mDirection = Vector3.zero;
	private float mDistance;
	
	private int mDetectionToSkip = 0;
	
	private float m_SnowSize;
	private float m_SnowSizeToGet;
	private float m_SnowBallSpeed;
	private float m_SnowBallSpeedPercent;
	private bool m_GrowThisFrame;
	private bool m_TouchSurface;
	
	private Transform mRefTr;
	private Rigidbody mRefRg;
	
	/// <summary>
	/// Stuck clears on the step where the counter, read before its increment, exceeds this value:
	/// counting from 0, that is the 12th FixedUpdate.
	/// </summary>
	private int nLastTimeStuckUnblock = 10; 
		
	public float m_MinSpeedGrow = 1.0f;
	public float m_MaxSpeedGrow = 10.0f;
	
	public float m_GrowPerSecond = 0.25f;
	public float m_SrinkPerSecond = 0.1f;
	
	public float m_SizeConsiderBig = 0.75f;
		
	/// <summary>
	/// Bounds for m_SnowSize, which is written to all three axes of localScale; the ball starts at
	/// the minimum.
	/// </summary>
	private float m_MinSize = 0.5f;
	private float m_MaxSize = 1.0f;
	
	/// <summary>
	/// Step added by IncrementSize; FixedUpdate reaches the new size gradually rather than at once.
	/// </summary>
	private float m_SnowSizeToIncrement = 0.1f;
	
	private Vector3 mSizeVector = Vector3.zero;
	
	public FabricManagerExt.SoundEvent m_HitHeavySfx = FabricManagerExt.SoundEvent.None;
	public FabricManagerExt.SoundEvent m_HitMedSfx = FabricManagerExt.SoundEvent.None;
	public FabricManagerExt.SoundEvent m_HitLightSfx = FabricManagerExt.SoundEvent.None;
	public FabricManagerExt.SoundEvent m_HitRoll = FabricManagerExt.SoundEvent.None;
	
	/// <summary>
	/// Degrees from the tile normal, in either direction, within which a crush of a player counts.
	/// </summary>
	private float mNormalKillAngle = 25f;
	
	
	public float SnowSize
	{
		get
		{
			return m_SnowSize;
		}
	}
	
	protected override void CustomStart()
	{
		mSnowLayer = LayerMask.NameToLayer("SnowPatch");
		
		mRefTr = transform;
		mRefRg = rigidbody;
		
		m_SnowSize = m_MinSize;
		
		
		// X only or Y only frees that position axis with rotation frozen. Both frees X, Y and
		// rotation about Z. Neither freezes all positions and rotation.
		if (mMoveAxis_X && !mMoveAxis_Y)
		{
			rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
			rigidbody.freezeRotation = true;
			
		}else if(mMoveAxis_Y && !mMoveAxis_X){
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
			rigidbody.freezeRotation = true;
		}else if(mMoveAxis_X && mMoveAxis_Y){
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		}else if(!mMoveAxis_X && !mMoveAxis_Y){
			rigidbody.constraints = RigidbodyConstraints.FreezePosition;
			rigidbody.freezeRotation = true;
		}
	}
	
	public void OnDestroy()
	{
		// Releases GameMaster's shared roll flag if this instance was the roller, so another
		// snowball can start the sound.
		if(bThisInstanceRoll)
		{
			bThisInstanceRoll = false;
			
			if(EventManager.Instance != null)
			{
				if(GameMaster.Instance.SnowballRollPlaying)
				{
					m_AudioManager.StopSFX_2D(m_HitRoll);
					GameMaster.Instance.SnowballRollPlaying = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Unlisted victims are always valid kills. Listed ones pass only if they have a rigidbody and
	/// gm.CheckCrush agrees; a listed victim without a rigidbody is rejected.
	/// </summary>
	public override bool ValidateKill (InteractiveObjectBase victimIO)
	{
		bool bFinded = false;
		for (int i = 0; i < crushableObjectsID.Length; i++) {
			if (crushableObjectsID[i] == victimIO.typeID) {
				bFinded = true;
				break;
			}
		}
		
		if (!bFinded) {
			return true;
		}
		
		if (victimIO.gameObject.rigidbody != null) {
			return gm.CheckCrush(gameObject.rigidbody, victimIO.gameObject.rigidbody);
		}
		
		return false;
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);
		
		
		// Enter contacts are "full": they bypass the skip window and are the only ones allowed to
		// ram.
		detectCrush(collision, "full");
	}
	
	private void OnCollisionStay(Collision collision)
	{
		CheckFxStillActive();
		
		
		detectCrush(collision, "partial");
	}
	
	private void OnTriggerStay(Collider oCollider)
	{
		// Both flags are set on each step a trigger overlaps and are cleared by the next
		// FixedUpdate. A snow patch marks growth; any trigger marks surface contact.
		if(oCollider.gameObject.layer == mSnowLayer)
		{
			m_GrowThisFrame = true;
		}
		
		
		m_TouchSurface = true;
	}
	
	public void IncrementSize()
	{
		// This sets a target rather than resizing. For example, at size 0.95 the target becomes
		// 1.05, clamped to 1.0, and FixedUpdate grows toward it.
		m_SnowSizeToGet = m_SnowSize + m_SnowSizeToIncrement;
		if(m_SnowSizeToGet > m_MaxSize)
		{
			m_SnowSizeToGet = m_MaxSize;
		}
	}
	
	private void FixedUpdate()
	{
		if(bIsStuck)
		{
			if(nLastTimeStuck++ > nLastTimeStuckUnblock)
			{
				bIsStuck = false;
			}
		}
		
		if(mDetectionToSkip > 0)
		{
			mDetectionToSkip--;
		}
		
		// Speed is the sum of absolute x and y velocity, mapped to 0..1 by m_MaxSpeedGrow. With
		// the defaults, speed 0.8 gives 0, 5 gives 0.5 and 12 gives 1.
		m_SnowBallSpeed = Mathf.Abs(mRefRg.velocity.x) + Mathf.Abs(mRefRg.velocity.y);
		m_SnowBallSpeedPercent = m_SnowBallSpeed / m_MaxSpeedGrow;
		if(m_SnowBallSpeed < m_MinSpeedGrow)
		{
			m_SnowBallSpeedPercent = 0f;
		}
		if(m_SnowBallSpeed > m_MaxSpeedGrow)
		{
			m_SnowBallSpeedPercent = 1f;
		}
		
		float l_LastVelocity = Mathf.Abs(LastVelocity.x) + Mathf.Abs(LastVelocity.y);
		if(m_GrowThisFrame == false && bThisInstanceRoll)
		{
			bThisInstanceRoll = false;
			
			if(EventManager.Instance != null)
			{
				if(GameMaster.Instance.SnowballRollPlaying)
				{
					m_AudioManager.StopSFX_2D(m_HitRoll);
					GameMaster.Instance.SnowballRollPlaying = false;
				}
			}
		}
		
		if(m_GrowThisFrame == true)
		{
			m_GrowThisFrame = false;
			
			// The roll sound needs a previous speed above 2. The shared GameMaster flag keeps a
			// single snowball playing it at a time.
			if(l_LastVelocity > 2f)
			{
				bThisInstanceRoll = true;
				
				if(EventManager.Instance != null)
				{
					if(GameMaster.Instance.SnowballRollPlaying == false)
					{
						m_AudioManager.PlaySFX_2D(m_HitRoll);
						GameMaster.Instance.SnowballRollPlaying = true;
					}	
				}
			}
			else
			{
				if(bThisInstanceRoll)
				{
					bThisInstanceRoll = false;
					
					if(EventManager.Instance != null)
					{
						if(GameMaster.Instance.SnowballRollPlaying)
						{
							m_AudioManager.StopSFX_2D(m_HitRoll);
							GameMaster.Instance.SnowballRollPlaying = false;
						}
					}
				}
			}
			
			// With speed percent 0.5, the default 0.25 per second and a 0.02 s step, the size
			// grows by 0.0025 per step.
			m_SnowSize += m_SnowBallSpeedPercent * m_GrowPerSecond * Time.fixedDeltaTime;
			
			if(m_SnowSize > m_MaxSize)
			{
				m_SnowSize = m_MaxSize;
			}
			
			mSizeVector.x = mSizeVector.y = mSizeVector.z = m_SnowSize;
			mRefTr.localScale = mSizeVector;	
		}
		else if(m_TouchSurface == true)
		{
			m_TouchSurface = false;
			
			// Off snow, the ball shrinks only when no spike in oSpikeList is shown; an empty list
			// counts as all down.
			if(AllSpikeDown())
			{
				m_SnowSize -= m_SnowBallSpeedPercent * m_SrinkPerSecond * Time.fixedDeltaTime;
				if(m_SnowSize < m_MinSize)
				{
					m_SnowSize = m_MinSize;
				}
				
				mSizeVector.x = mSizeVector.y = mSizeVector.z = m_SnowSize;
				mRefTr.localScale = mSizeVector;	
			}
		}
		
		// A pending IncrementSize target grows at the full rate whatever the speed. Once it is
		// reached or passed, the target resets to 0 and stays inactive until the next call.
		if(m_SnowSize < m_SnowSizeToGet)
		{
			m_SnowSize += m_GrowPerSecond * Time.fixedDeltaTime;
			if(m_SnowSize > m_SnowSizeToGet)
			{
				m_SnowSize = m_SnowSizeToGet;
			}
			
			mSizeVector.x = mSizeVector.y = mSizeVector.z = m_SnowSize;
			mRefTr.localScale = mSizeVector;
		}else{
			m_SnowSizeToGet = 0f;
		}
	}
	
	private void detectCrush(Collision collision, string pType)
	{
		
		// Balls below m_SizeConsiderBig neither kill nor play impact sounds.
		if(m_SnowSize < m_SizeConsiderBig)
		{
			return;
		}
		
		// During the skip window, stay contacts are dropped and clear the stuck flag; enter
		// contacts still run.
		if(mDetectionToSkip > 0)
		{
			if(pType != "full")
			{
				nLastTimeStuck--;
				bIsStuck = false;
				return;
			}
		}

		InteractiveObjectBase victim_IO = (InteractiveObjectBase)collision.gameObject.GetComponent(typeof(InteractiveObjectBase));
		
		if (victim_IO == null)
		{
			// Objects with no InteractiveObjectBase go on only if they are on layer 26, where they
			// drive the hit sound below.
			if(collision.gameObject.layer != 26)
			{
				return;
			}
			
			
			// A hit sound needs a speed drop of more than 3 from the recorded speed and a wall
			// within 2 units along the last direction. Speeds above 6 are recorded, and -1 after
			// playing keeps one impact to one sound. For example, 9 dropping to 4 plays the light
			// sound.
			m_AtVelocity = Mathf.Abs(mRigidbody.velocity.x) + Mathf.Abs(mRigidbody.velocity.y);
			if(m_PrevVelocity - m_AtVelocity > 3f)
			{
				Vector3 l_Dirrection = Vector3.Normalize(new Vector3(LastVelocity.x, LastVelocity.y)) * 2;
			
				if(Physics.Raycast(transform.position, l_Dirrection, 2f, (int)m_WallLayer))
				{
					PlayHitSfx(m_PrevVelocity);
					m_PrevVelocity = -1f;
				}
			}
			else if(m_AtVelocity > 6f)
			{
				m_PrevVelocity = m_AtVelocity;
			}
		}
		
		InteractiveObjectPlayer victim_pIO = collision.gameObject.GetComponent<InteractiveObjectPlayer>();
		
		if(m_TouchKill == false)
		{
			if (victim_pIO != null)
			{
				if(m_CAN_CRUSH)
				{
					// A ray runs from the victim's collider centre through the contact point,
					// slightly past it, against Tiles. A player dies only if the hit normal is
					// within mNormalKillAngle of that ray or its reverse. Non-players skip the
					// angle test. Speeds are compared squared, so the default needs speed above 4.
					mDirection = collision.collider.bounds.center - collision.contacts[0].point;
					mDistance = Vector3.Distance(collision.collider.bounds.center, collision.contacts[0].point);
					
					LayerMask l_TilesLayer = 1 << LayerMask.NameToLayer("Tiles");
					RaycastHit l_Hit;
					if(Physics.Raycast(collision.collider.bounds.center, mDirection, out l_Hit, mDistance + 0.1f, l_TilesLayer))
					{
						float l_AngleAt = Vector3.Angle(mDirection, l_Hit.normal);
						if(l_AngleAt < mNormalKillAngle || l_AngleAt > 180f - mNormalKillAngle || victim_pIO.m_isPlayer == false)
						{
							if(Mathf.Abs(mRigidbody.velocity.x * mRigidbody.velocity.x) + Mathf.Abs(mRigidbody.velocity.y * mRigidbody.velocity.y) > m_CRUSH_MIN_SPEED * m_CRUSH_MIN_SPEED)
							{
								victim_pIO.Die(1);
								
								bIsStuck = true;
								nLastTimeStuck = 0;
							}
						}
						
					}
				}
				
				// Ramming needs own speed above m_RAM_KILL_SPEED and relative speed above
				// m_RAM_DIFF_SPEED. For example, own (9,0) against a still victim gives 81 > 64 on
				// both tests.
				if(m_CAN_RAM && pType == "full")
				{
					if(Mathf.Abs(mRigidbody.velocity.x * mRigidbody.velocity.x) + Mathf.Abs(mRigidbody.velocity.y * mRigidbody.velocity.y) > m_RAM_KILL_SPEED * m_RAM_KILL_SPEED)
					{
						if(Mathf.Abs((mRigidbody.velocity.x - victim_pIO.mRigidbody.velocity.x) * (mRigidbody.velocity.x - victim_pIO.mRigidbody.velocity.x)) + Mathf.Abs((mRigidbody.velocity.y - victim_pIO.mRigidbody.velocity.y) * (mRigidbody.velocity.y - victim_pIO.mRigidbody.velocity.y)) > m_RAM_DIFF_SPEED * m_RAM_DIFF_SPEED)
						{
							victim_pIO.Die(1);
							
							bIsStuck = true;
							nLastTimeStuck = 0;
						}
					}
				}
			}
		}else{
		
			// With touch kill, any player contact dies, and the ball is marked stuck even when no
			// player was hit.
			if (victim_pIO != null)
			{
				victim_pIO.Die(1);
			}
		
			bIsStuck = true;
			nLastTimeStuck = 0;
		}
		
		// Each collision reaching here opens a two-step window, which FixedUpdate counts down.
		mDetectionToSkip = 2;
	}
	
	
	private bool AllSpikeDown()
	{
		bool bAllSpikeDown = true;
		
		for(int i = 0; i < oSpikeList.Count; i++)
		{
			if(oSpikeList[i].SpikeShown == true)
			{
				bAllSpikeDown = false;
			}
		}
		
		return bAllSpikeDown;
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.DrawRay(this.transform.position, Vector3.down);
	}
	
	public List<BoulderSpike> oSpikeList;
	
	private float m_AtVelocity = 0f;
	private float m_PrevVelocity = -1f;
	
	public LayerMask m_WallLayer;
	
	public bool IsStuck
	{
		get{ return bIsStuck; }
	}
	
	/// <summary>
	/// Setting the window also clears the stuck flag.
	/// </summary>
	public int DetectionToSkip
	{
		set
		{
			mDetectionToSkip = value;
			
			bIsStuck = false;
		}
		get
		{ 
			return mDetectionToSkip; 
		}
	}
	
	private int mSnowLayer;
	private bool bThisInstanceRoll = false;
	
	private void PlayHitSfx(float i_AtVelocity)
	{
		// Speeds up to 10 pick the light sound, up to 20 the medium one, and higher the heavy one;
		// 15, for example, is medium.
		FabricManagerExt.SoundEvent l_Sfx = m_HitHeavySfx;
		if(i_AtVelocity <= 10f)
		{
			l_Sfx = m_HitLightSfx;
		} else if(i_AtVelocity <= 20f)
		{
			l_Sfx = m_HitMedSfx;
		}
		
		if(EventManager.Instance != null)
		{
			m_AudioManager.PlaySFX_3D(l_Sfx, this.gameObject);
		}
	}
}
