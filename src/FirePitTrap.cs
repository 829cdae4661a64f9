using UnityEngine;
using System.Collections;

/// <summary>
/// Fire trap whose box collider and flame sprite grow while active and shrink while inactive;
/// active on the front when bActiveFront is set, otherwise on the back.
/// </summary>
public class FirePitTrap : InteractiveObjectBase 
{
    private bool bIsActive;
    public GameObject mMouth;
    public float nMouthRotationtarget = 0.3f;
    public float nMouthincrement =  0.65f;//Increment d'angle de teinte d'ouverture
    private float nFireReach = 3.5f ;//Longeur de la fire trap
    private float nFireReachAnim = 2f ;//Longeur de la fire au maximum : variation ?
    private float nFireIncrementOUT = 0.025f;//VitesseD'anifonction de l'angle monthRotation
    private float nFireIncrementIN = 0.125f;//VitesseD'anifonction de l'angle monthRotation
    private float nFireParticleTime = 0.7f;//PasUsed
    public bool bActiveFront = true;

    public PackedSprite mRefParticleSystem;
    private Transform mParticleRefTr;
    private Transform mMouthRefTr;

    private BoxCollider mRefCollider;

    private Vector3 mBoxSize = Vector3.zero;
    private Vector3 mBoxCenter = Vector3.zero;

    private Vector3 mParticleSize = Vector3.zero;

    private Vector3 mOriginalPosition = Vector3.zero;
    private Vector3 mNewPosition = Vector3.zero;

    private float mStartPosXCollider;

    // Time at which the playing must start
	private float m_StartPlayingTime;
	
	// Bool to know if the script has been started
	// In order to stop the fire sfx
	private bool m_FireSfxPlaying;
	
    protected override void CustomStart()
    {
       mParticleRefTr = mRefParticleSystem.transform;
       mMouthRefTr = mMouth.transform;

       mRefCollider = collider as BoxCollider;
		// false keeps the trap shaders as they are while still registering the trap for flips.
		TileManager.Instance.AddLayouToFlip(this, false);


       // The collider grows leftwards from this x, keeping its right edge fixed.
       mStartPosXCollider = mRefCollider.center.x;

        mBoxSize.y = 0.25f;
        mBoxSize.z = 3;

        mParticleSize.x = 1f;
        mParticleSize.z = 1f;

       mOriginalPosition=  mParticleRefTr.position;

       if(Fabric.FabricManager.Instance != null)
	   {
			// Only a third of the start sound's length is waited before the loop begins.
			m_StartPlayingTime = m_AudioManager.FindPlayingTime(FabricManagerExt.SoundEvent.FireStart) / 3.0f;
	    }
		if(bActiveFront)
		{
			bIsActive = true;
			m_FireSfxPlaying = true;
			// GameMaster.FirePlaying counts active fires sharing one 2D loop; the loop starts at
			// the first and stops when the count returns to 0.
			if (GameMaster.Instance.FirePlaying == 0)
			{
				m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.Fire, 0);
			}
			GameMaster.Instance.FirePlaying ++;

		}
		else
		{
			StopFireSfx();
	        bIsActive = false;
		}
	}
	
	
	// Called when the trap is destroyed, stop the various sfx
	public void OnDestroy()
	{
		Debug.Log("PLAY SOUND STOPPED ");
		// Only a trap whose sound is playing holds a place in the shared count.
		if (m_FireSfxPlaying)
		{
			GameMaster.Instance.FirePlaying --;
			if (GameMaster.Instance.FirePlaying == 0)
			{
				m_AudioManager.StopSFX_2D(FabricManagerExt.SoundEvent.Fire);
			}
		}
		m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.FireStart, mMouth);
		m_FireSfxPlaying = false;
		StopCoroutine("PlayFireSfx");
	}
	
		

    public override void ShowFront()
    {
        if (bActiveFront)
        {
            bIsActive = true;
            // Start the playing of Sfx
            StartCoroutine("PlayFireSfx");
        }
        else
        {
            StopFireSfx();
            bIsActive = false;
        }
    }

    public override void ShowBack()
    {
        if (bActiveFront)
        {
            StopFireSfx();
            bIsActive = false;
        }
        else
        {
            // Start the playing of Sfx
            bIsActive = true;
            StartCoroutine("PlayFireSfx");
        }
    }
	
	
	public override void StopSFX()
	{
		StopFireSfx();
	}
	
	
	#region UNPATCHED_FLIPPATCH
    public override void StartHighlight(int oTypeID)
    {
        if (oTypeID == typeID)
        {

            bIsHighlight = true;
            bIsHighlightActive = false;
            nTimeGlow = 0;
            mRefRenderer = m_Transform.GetComponentsInChildren<Renderer>();
            oSharedMaterial = new Material[mRefRenderer.Length];
            oSharedTexture = new Texture[mRefRenderer.Length];

            oAllWhiteMat = Resources.Load("Materials/AllwhiteMat") as Material;
            for (int i = 0; i < mRefRenderer.Length; i++)
            {
                if (!mRefRenderer[i].sharedMaterial.name.Contains("Flame"))
                {
                    oSharedMaterial[i] = mRefRenderer[i].sharedMaterial;
                    oSharedTexture[i] = oSharedMaterial[i].mainTexture;
                }
            }
            // Flame renderers leave their slots null: the white material takes the first kept texture.
            oAllWhiteMat.mainTexture = System.Array.Find(oSharedMaterial, m => m != null).mainTexture;
        }
    }

    public override void StopHighlight()
    {
        if (bIsHighlight)
        {
            bIsHighlight = false;
            bIsHighlightActive = false;
            nTimeGlow = 0;
            oAllWhiteMat = null;
            for (int i = 0; i < mRefRenderer.Length; i++)
            {
                if (!mRefRenderer[i].sharedMaterial.name.Contains("Flame"))
                    mRefRenderer[i].sharedMaterial = oSharedMaterial[i];
            }
            oSharedMaterial = null;
            mRefRenderer = null;

        }
    }
	#endregion
	#region BLUEFLIPPATCH
    public override void doHighlight()
    {
        if (bIsHighlight)
        {
            // Post-increment: the swap happens after nTimeGlowTodo + 2 fixed updates, not
            // nTimeGlowTodo.
            if (nTimeGlow++ > nTimeGlowTodo)
            {
                nTimeGlow = 0;
                if (bIsHighlightActive)
                {
                    bIsHighlightActive = false;

                    for (int i = 0; i < mRefRenderer.Length; i++)
                    {
                        if (!mRefRenderer[i].sharedMaterial.name.Contains("Flame"))
                            mRefRenderer[i].material = oSharedMaterial[i];
                    }
                }
                else
                {
                    bIsHighlightActive = true;
                    for (int i = 0; i < mRefRenderer.Length; i++)
                    {
                        if (!mRefRenderer[i].sharedMaterial.name.Contains("Flame"))
                            mRefRenderer[i].material = oAllWhiteMat;
                    }
                }
            }
        }
    }
	#endregion 
	
    void FixedUpdate()
    {
        if (bIsActive)
        {
            if (mMouthRefTr)
            {
                // Reads the quaternion's z component, not an angle, so 0.3 is about 35 degrees
                // around z.
                if (mMouthRefTr.localRotation.z < nMouthRotationtarget)
                    mMouthRefTr.Rotate(0, 0, nMouthincrement);
            }
            // Grows 0.025 per fixed step, so reaching 3.5 takes 140 steps; retracting at 0.125
            // takes 28.
            if (mRefCollider.size.x < nFireReach)
            {
                mBoxSize.x = mRefCollider.size.x + nFireIncrementOUT;

                mRefCollider.size = mBoxSize;

                mBoxCenter.x = (((mRefCollider.size.x) / 2) * -1) + mStartPosXCollider;

                mRefCollider.center = mBoxCenter;


                // Flame height reaches nFireReachAnim at full reach; at size 1.75 the scale is y
                // 1, x 0.5.
                mParticleSize.y = (mRefCollider.size.x / nFireReach) * nFireReachAnim;
                mParticleSize.x = (mRefCollider.size.x / nFireReach);

                mParticleRefTr.localScale = mParticleSize;
                mParticleRefTr.position = mOriginalPosition;
            }
        }
        else
        {
            if (mMouthRefTr)
            {
                if (mMouthRefTr.localRotation.z > 0)
                    mMouthRefTr.Rotate(0, 0, -nMouthincrement);
            }
            if (mRefCollider.size.x > 0)
            {
                mBoxSize.x = mRefCollider.size.x - nFireIncrementIN;

                // Clamped so the last step cannot leave a negative size.
                if (mBoxSize.x < 0) mBoxSize.x = 0;
                mRefCollider.size = mBoxSize;

                mBoxCenter.x = (((mRefCollider.size.x) / 2) * -1) + mStartPosXCollider;

                mRefCollider.center = mBoxCenter;


                mParticleSize.y = (mRefCollider.size.x / nFireReach) * nFireReachAnim;
                mParticleSize.x = (mRefCollider.size.x / nFireReach);

                mParticleRefTr.localScale = mParticleSize;
                // Retract repositions the flame locally; growth instead resets it to its world
                // start.
                mNewPosition.x = ((1 - mParticleSize.y) * (nFireReach) * -1);
                mParticleRefTr.localPosition = mNewPosition;
            }
        }
    }
	
	
	// Coroutine to playsound
	IEnumerator PlayFireSfx()
	{
		// StopFireSfx stops this coroutine while it waits, if the trap flips away in the meantime.
		yield return new WaitForSeconds(0.2f);
		
		// Play the fire start sound
		m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.FireStart, mMouth, 0);
		
		// Wait until the sound finish to play, bc it's 3d
        yield return new WaitForSeconds(m_StartPlayingTime);
		// Play the loop fire sound; a trap already counted (active since its start) is not counted twice
		if (!m_FireSfxPlaying)
		{
			if (GameMaster.Instance.FirePlaying == 0)
			{
				m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.Fire, 0);
			}
			GameMaster.Instance.FirePlaying ++;
		}
		m_FireSfxPlaying = true;

	}
	
	
	// Stop the playing of Fire Sfx 
	void StopFireSfx()
	{
		// A coroutine still waiting to start the sound, and its start sound, are stopped too.
		StopCoroutine("PlayFireSfx");
		m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.FireStart, mMouth);
		// The flag keeps FirePlaying from being decremented twice for one trap.
		if(m_FireSfxPlaying == true)
		{
			GameMaster.Instance.FirePlaying --;
			if (GameMaster.Instance.FirePlaying == 0)
			{
				m_AudioManager.StopSFX_2D(FabricManagerExt.SoundEvent.Fire);
			}

			m_FireSfxPlaying = false;
		}
	}
}
