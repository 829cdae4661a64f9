/*
 * Drives heavy moving objects that crush or ram players and play impact sounds against walls.
 * CustomStart locks the rigidbody to the configured axes. Each collision enter and stay runs
 * detectCrush, which plays a wall hit sound for layer 26 objects that have no interactive
 * component. For a touching InteractiveObjectPlayer, it applies the touch, crush and ram rules and
 * calls Die directly. After a processed contact, stay contacts are ignored for two FixedUpdate
 * steps, and bIsStuck marks a recent kill until FixedUpdate clears it. For trigger kills,
 * ValidateKill leaves listed victim types to gm.CheckCrush.
 */
using UnityEngine;

public class InteractiveObjectCrush : InteractiveObjectBase
{
    public int[] crushableObjectsID;
    public bool mMoveAxis_X = true;
    public bool mMoveAxis_Y = false;
    public bool m_TouchKill = false;
    public bool m_CAN_CRUSH = false;
    public bool m_CAN_RAM = false;
    public float m_CRUSH_MIN_SPEED = 4.0f;
    public float m_RAM_DIFF_SPEED = 8f;
    public float m_RAM_KILL_SPEED = 8.0f;
    public LayerMask m_WallLayer;

    public bool m_EnableHitSndDetect = false;
    private int nLastTimeStuckUnblock = 10;
	public FabricManagerExt.SoundEvent m_HitHeavySfx = FabricManagerExt.SoundEvent.None;
	public FabricManagerExt.SoundEvent m_HitMedSfx = FabricManagerExt.SoundEvent.None;
	public FabricManagerExt.SoundEvent m_HitLightSfx = FabricManagerExt.SoundEvent.None;
    public float nCrushImpactSpeed = 0.1f;
    public float m_MinCheckPrevVelocity = 6;
    public float m_MinDiffToPrevVelocity = 3;
    public float m_VectorDistance = 2;
    public bool bIsExeption = false;
    
    private bool bIsStuck = false;
    private int nLastTimeStuck = 0;

    private Vector3 mDirection;
    private float mDistance;
    private int mDetectionToSkip;
    private float mNormalKillAngle = 25;

    private float m_AtVelocity = 0;
    private float m_PrevVelocity = 0;

    protected override void CustomStart()
    {
        if (bIsExeption == false)
        {
            // Moving on X only freezes Y and Z position and all rotation, and moving on Y only
            // freezes X and Z position. Moving on both freezes Z position and X/Y rotation, so the
            // body can still spin in its plane; on neither, everything is frozen. bIsExeption
            // skips all of this.
            if (mMoveAxis_X == true && mMoveAxis_Y == false)
            {
                rigidbody.constraints = RigidbodyConstraints.FreezePositionY |
                    RigidbodyConstraints.FreezePositionZ;
                rigidbody.freezeRotation = true;
            }
            else if (mMoveAxis_Y == true && mMoveAxis_X == false)
            {
                rigidbody.constraints = RigidbodyConstraints.FreezePositionX |
                    RigidbodyConstraints.FreezePositionZ;
                rigidbody.freezeRotation = true;
            }
            else if (mMoveAxis_X == true && mMoveAxis_Y == true)
            {
                rigidbody.constraints = RigidbodyConstraints.FreezePositionZ |
                    RigidbodyConstraints.FreezeRotationX |
                    RigidbodyConstraints.FreezeRotationY;
            }
            else if (mMoveAxis_X == false && mMoveAxis_Y == false)
            {
                rigidbody.constraints = RigidbodyConstraints.FreezePosition;
                rigidbody.freezeRotation = true;
            }
        }
    }

    public void OnDestroy()
    {
        if (Fabric.EventManager.Instance != null)
        {
            m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BoulderSmash, 0.0f);
        }
    }

    public bool IsStuck
    {
        get
        {
            return bIsStuck;
        }
    }
    public int DetectionToSkip
    {
        get
        {
            return mDetectionToSkip;
        }
        set
        {
            mDetectionToSkip = value;
            // Setting a skip count also clears the stuck flag.
            bIsStuck = false;
        }
    }

	public void PlayHitSfx(float i_AtVelocity)
	{
		FabricManagerExt.SoundEvent currentHitEvent = FabricManagerExt.SoundEvent.None;
		// Speed bands: up to 10 is light, up to 20 medium, above that heavy; for example, 15 plays
		// m_HitMedSfx.
		if(i_AtVelocity <= 10.0f)
        {
			currentHitEvent = m_HitLightSfx;
		}
		else if(i_AtVelocity <= 20f)
        {
			currentHitEvent = m_HitMedSfx;
		}
		else
        {
			currentHitEvent = m_HitHeavySfx;
		}

		m_AudioManager.PlaySFX_3D (currentHitEvent, gameObject, 0.0f);
	}

    public override bool ValidateKill(InteractiveObjectBase victimIO)
    {
        bool isCrushable = false;
        for (int i = 0; i < crushableObjectsID.Length; i++)
        {
            if (crushableObjectsID[i] == victimIO.typeID)
            {
                isCrushable = true;
                break;
            }
        }
        // Victim types not listed in crushableObjectsID are always allowed.
        if (isCrushable == false)
        {
            return true;
        }

        if (victimIO.gameObject.rigidbody != null)
        {
            // Listed types need a rigidbody on the victim and pass only when gm.CheckCrush accepts
            // the pair.
            return gm.CheckCrush(this.gameObject.rigidbody, victimIO.gameObject.rigidbody);
        }
        else
        {
            return false;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Chains to the base smoke handling before the crush checks.
        base.OnCollisionEnter(collision);
        detectCrush(collision, "full");
    }


    void OnCollisionStay(Collision collision)
    {
        // Handles smoke here without calling base.OnCollisionStay, so the sphere friction does not
        // run for this class.
        this.CheckFxStillActive();
        detectCrush(collision, "partial");
    }

    void FixedUpdate()
    {
        if (bIsStuck == true)
        {
            // Because of the post-increment, with the default of 10 the flag clears on the 12th
            // step after a kill.
            if (nLastTimeStuck++ > nLastTimeStuckUnblock)
            {
                bIsStuck = false;
            }
        }
        if (mDetectionToSkip > 0)
        {
            mDetectionToSkip--;
        }
    }

    void detectCrush(Collision collision, string pType)
    {        
        // While the countdown runs, stay contacts only reset the stuck state; enter contacts
        // ("full") are always processed.
        if (mDetectionToSkip > 0 && pType != "full")
        {
            nLastTimeStuck = 0;
            bIsStuck = false;
            return;
        }

        InteractiveObjectBase nInteractiveObject = (InteractiveObjectBase)collision.gameObject.GetComponent(typeof(InteractiveObjectBase));

        if (nInteractiveObject == null)
        {
            if (m_EnableHitSndDetect == false || collision.gameObject.layer != 26)
            {
                return;
            }

            m_AtVelocity = Mathf.Abs(rigidbody.velocity.x) + Mathf.Abs(rigidbody.velocity.y);

            // A drop of more than m_MinDiffToPrevVelocity from the stored speed counts as a hit,
            // for example stored 12 and now 2. The ray along the last velocity direction must
            // confirm a wall ahead before PlayHitSfx(12) plays the medium sound.
            if (m_PrevVelocity - m_AtVelocity > m_MinDiffToPrevVelocity)
            {
                Vector3 vectDist = Vector3.Normalize(new Vector3(LastVelocity.x, LastVelocity.y, 0)) * m_VectorDistance;
                if (Physics.Raycast(this.transform.position, vectDist, m_VectorDistance, m_WallLayer))
                {
                    PlayHitSfx(m_PrevVelocity);
                    // A stored value of -1 blocks another hit until a speed above
                    // m_MinCheckPrevVelocity is stored again.
                    m_PrevVelocity = -1;
                }
            }
            else if (m_AtVelocity > m_MinCheckPrevVelocity)
            {
                // Only speeds above the minimum are stored, so slow movement cannot later register
                // a drop.
                m_PrevVelocity = m_AtVelocity;
            }
        }



        InteractiveObjectPlayer nPlayer = collision.gameObject.GetComponent<InteractiveObjectPlayer>();

        if (m_TouchKill == false)
        {
            if (nPlayer != null) // c'est un player
            {

                if (m_CAN_CRUSH == true)
                {
                    // Points from the contact through the player's collider centre, away from this
                    // crusher; a Tiles hit along it means the player is pinned against level
                    // geometry.
                    mDirection = collision.collider.bounds.center - collision.contacts[0].point;
                    mDistance = Vector3.Distance(collision.collider.bounds.center, collision.contacts[0].point);

                    LayerMask mask = 1 << LayerMask.NameToLayer("Tiles");

                    RaycastHit raycastHit;

                    // Objects whose m_isPlayer is false skip the pinning and angle tests.
                    if (Physics.Raycast(collision.collider.bounds.center, mDirection, out raycastHit, mDistance + 0.05f, mask) || nPlayer.m_isPlayer == false)
                    {
                        float killAngle = Vector3.Angle(mDirection, raycastHit.normal);
                        // The push must run within 25 degrees of the tile's normal, facing it or
                        // facing away, so glancing pushes do not kill.
                        if (killAngle < mNormalKillAngle || killAngle > 180.0f - mNormalKillAngle || nPlayer.m_isPlayer == false)
                        {
                            // Compares squared speeds: a last velocity of (3, 3) gives 18, above 4
                            // squared (16), so the player dies.
                            if (Mathf.Abs(this.m_lastVelocity.x * this.m_lastVelocity.x) + Mathf.Abs(this.m_lastVelocity.y * this.m_lastVelocity.y) > m_CRUSH_MIN_SPEED * m_CRUSH_MIN_SPEED)
                            {
                                nPlayer.Die(1);
                                bIsStuck = true;
                                nLastTimeStuck = 0;
                            }
                        }
                    }
                }

                // Ramming is checked only on enter, and both this object's speed and its speed
                // relative to the player must exceed the limits. For example, this object at (9,
                // 0) against a still player gives 81 > 64 for both.
                if (m_CAN_RAM == true && pType == "full")
                {
                    if (Mathf.Abs(this.mRigidbody.velocity.x * this.mRigidbody.velocity.x) + Mathf.Abs(this.mRigidbody.velocity.y * this.mRigidbody.velocity.y) > m_RAM_KILL_SPEED * m_RAM_KILL_SPEED)
                    {
                        if (Mathf.Abs((this.mRigidbody.velocity.x - nPlayer.mRigidbody.velocity.x) * (this.mRigidbody.velocity.x - nPlayer.mRigidbody.velocity.x)) + Mathf.Abs((this.mRigidbody.velocity.y - nPlayer.mRigidbody.velocity.y) * (this.mRigidbody.velocity.y - nPlayer.mRigidbody.velocity.y)) > m_RAM_DIFF_SPEED * m_RAM_DIFF_SPEED)
                        {
                            nPlayer.Die(1);
                            bIsStuck = true;
                            nLastTimeStuck = 0;
                        }
                    }
                }
            }
        }
        else
        {
            if (nPlayer != null)
            {
                nPlayer.Die(1);
            }
            // With touch kill, any contact reaching this point marks this object stuck, even one
            // without a player.
            bIsStuck = true;
            nLastTimeStuck = 0;
        }
        // Reached by every contact that did not return early, including those with no player.
        mDetectionToSkip = 2;
    }

    void OnDrawGizmos()
    {
        // Editor gizmo: a ray one unit long pointing down from the object.
        Gizmos.DrawRay(this.transform.position, Vector3.down);
    }

}
