/*
 * Shared behaviour for interactive level objects: who kills whom on trigger contact, scoring,
 * death, smoke effects on wall contact, rolling friction and a blinking highlight. Start caches
 * components and the GameMaster, calls the CustomStart hook for subclasses, then registers the
 * object in GameMaster.BaseInteractiveList. LateUpdate records the rigidbody velocity that the
 * collision and trigger handlers read as LastVelocity, and drives the highlight blink.
 * OnTriggerEnter resolves a kill through GameMaster.GetKiller. The victim's ValidateKillable and
 * the killer's ValidateKill can block it. It is carried out by sending Die and KilledOther, which
 * subclasses override.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InteractiveObjectBase : MonoBehaviour 
{
    public enum InteractiveObjectState
    {
        eStateNormal,
        eStateDead
    }

    public int typeID;
	public int valueOnDestroy;

    public GameObject destroyFX;
    public bool bIgnoreForScore = false;



	/// <summary>
	/// Stays null for objects without a rigidbody; LateUpdate and OnCollisionStay check it before
	/// use.
	/// </summary>
	private Rigidbody m_Rigidbody = null;
	[HideInInspector] public Transform m_Transform = null;
	/// <summary>
	/// Written only in LateUpdate, so during physics callbacks it still holds the velocity from the
	/// end of the previous frame, before the current collision response.
	/// </summary>
	[HideInInspector] public Vector3 m_lastVelocity = Vector3.zero;
	/// <summary>
	/// True for sphere and capsule colliders; only those get the friction in OnCollisionStay.
	/// </summary>
	private bool m_CollisionShere = false;
	
	
	public FabricManagerExt.SoundEvent m_DestroySfx = FabricManagerExt.SoundEvent.None;
	public float m_FRICTION_angle = 5;
	/// <summary>
	/// Fraction of velocity removed on each OnCollisionStay call that finds a contact under the
	/// body.
	/// </summary>
	public float m_FRICTION_reduction = 0.05f; // 5%

    protected GameMaster gm;
	
	public InteractiveObjectState state ;

    private GameObject m_SmokeTrail;
    private Transform m_SmokeTrailTr;
    private bool m_touchWall = false;
    private bool m_SmokeActive = false;
    private ParticleEmitter m_SmokeEmiter;
    private ParticleAnimator m_SmokeAnimator;

    private GameObject m_SmokeBump;
    private Transform m_SmokeBumpTr;
    private ParticleEmitter m_SmokeBumpEmiter;
    private ParticleAnimator m_SmokeBumpAnimator;

    [HideInInspector]
    public Renderer[] mRefRenderer;

    [HideInInspector]
    public bool bIsHighlight = false;
    [HideInInspector]
    public bool bIsHighlightActive = false;
    [HideInInspector]
    public Material[] oSharedMaterial;
    [HideInInspector]
    public Texture[] oSharedTexture;
    [HideInInspector]
    public int nTimeGlow = 0;
    [HideInInspector]
    public int nTimeGlowTodo = 15;
    [HideInInspector]
    public Material oAllWhiteMat;

    protected FabricManagerExt m_AudioManager;

    /// <summary>
    /// Threshold for the |x| + |y| speed above which a wall contact starts the smoke trail; below
    /// half of it the bump puff plays.
    /// </summary>
    private float m_SpeedShowTrail = 8;

    private Vector3 oTempvect = Vector3.zero;
	
	
    public Rigidbody mRigidbody
    {
        get { return m_Rigidbody; }
    }

    public Transform mTransform
    {
        get { return m_Transform; }
    }

	public Vector3 LastVelocity
	{
		get { return m_lastVelocity; }
	}
	

	
	////////////////////
	// UNITY FUNCTIONS 
	////////////////////

	void Start()
	{
        m_AudioManager = FabricManagerExt.Instance;

		if (rigidbody == true)
		{
            m_Rigidbody = rigidbody;
        }
		m_Transform = transform;

        gm = GameMaster.Instance;
        state = InteractiveObjectState.eStateNormal;

        // Evaluated once here from the collider's shape.
        if (collider as SphereCollider || collider as CapsuleCollider)
			m_CollisionShere = true;
		else
			m_CollisionShere = false;


		// Runs after m_Transform, gm and the audio manager are set, so overrides such as IceWall's
		// can already use mTransform.
		CustomStart();

        // Smoke FX are created only on devices not flagged weak, and only for player, crusher,
        // snowball or TNT objects. Everywhere else m_SmokeTrail stays null, which the collision
        // handlers test before touching any FX field.
        if (TileManager.Instance.weakDevice() == false)
        {
            if (gameObject.GetComponent<InteractiveObjectPlayer>() || gameObject.GetComponent<InteractiveObjectCrush>() || gameObject.GetComponent<InteractiveObjectSnowball>() || gameObject.GetComponent<InteractiveObjectTNT>())
            {
                this.m_SmokeTrail = Instantiate(Resources.Load("FX/FX_SmokeTrail") as GameObject) as GameObject;
                m_SmokeTrailTr = m_SmokeTrail.transform;
                m_SmokeEmiter = m_SmokeTrail.GetComponent<ParticleEmitter>();
                m_SmokeAnimator = m_SmokeTrail.GetComponent<ParticleAnimator>();
                m_SmokeActive = false;
                // Parented so the trail follows the object; emission stays off until a fast wall
                // contact.
                m_SmokeTrailTr.parent = m_Transform;
                m_SmokeTrailTr.position = m_Transform.position;
                m_SmokeEmiter.emit = false;


                this.m_SmokeBump = Instantiate(Resources.Load("FX/FX_SmokeBump") as GameObject) as GameObject;
                m_SmokeBumpTr = m_SmokeBump.transform;
                m_SmokeBumpEmiter = m_SmokeBump.GetComponent<ParticleEmitter>();
                m_SmokeBumpAnimator = m_SmokeBump.GetComponent<ParticleAnimator>();
                m_SmokeBumpTr.parent = m_Transform;
                m_SmokeBumpEmiter.emit = false;

            }
        }
        // Registration happens on every device, after the FX setup.
        GameMaster.Instance.BaseInteractiveList.Add(this);
    }

    public virtual void StartHighlight(int oTypeID)
    {
        if (oTypeID == typeID)
        {
            bIsHighlight = true;
            bIsHighlightActive = false;
            nTimeGlow = 0;
            // The original shared materials are saved per renderer so StopHighlight can restore
            // them.
            mRefRenderer = m_Transform.GetComponentsInChildren<Renderer>();
            oSharedMaterial = new Material[mRefRenderer.Length];
            oSharedTexture = new Texture[mRefRenderer.Length];

            oAllWhiteMat = Resources.Load("Materials/AllwhiteMat") as Material;

            for (int i = 0; i < mRefRenderer.Length; i++)
            {
                oSharedMaterial[i] = mRefRenderer[i].sharedMaterial;
                oSharedTexture[i] = oSharedMaterial[i].mainTexture;            
            }
            // The white material takes the first renderer's texture, so at least one renderer must
            // exist under the object.
            oAllWhiteMat.mainTexture = oSharedMaterial[0].mainTexture;
             
        }
    }

    public virtual void StopHighlight()
    {
        if (bIsHighlight == true)
        {            
            bIsHighlight = false;
            bIsHighlightActive = false;
            nTimeGlow = 0;
            oAllWhiteMat = null;
            // Uses the arrays filled by StartHighlight, which is the only place bIsHighlight is
            // set to true.
            for (int i = 0; i < mRefRenderer.Length; i++)
            {
                mRefRenderer[i].sharedMaterial = oSharedMaterial[i];
            }
            oSharedMaterial = null;
            mRefRenderer = null;
        }
    }

    public virtual void doHighlight()
    {
        if (bIsHighlight == true)
        {
            // The post-increment compares the old count: with nTimeGlowTodo at 15, the swap
            // happens on the 17th call after a reset, so once every 17 frames.
            if (nTimeGlow++ > nTimeGlowTodo)
            {
                nTimeGlow = 0;
                if (bIsHighlightActive == true)
                {
                    bIsHighlightActive = false;
                    for (int i = 0; i < mRefRenderer.Length; i++)
                    {
                        mRefRenderer[i].material = oSharedMaterial[i];
                    }
                }
                else
                {
                    bIsHighlightActive = true;
                    for (int i = 0; i < mRefRenderer.Length; i++)
                    {
                        mRefRenderer[i].material = oAllWhiteMat;
                    }                    
                }
            }
        }
    }
	
	void LateUpdate ()
	{

		//Save the velocity
		if (m_Rigidbody == true)
			m_lastVelocity = m_Rigidbody.velocity;

        doHighlight();
    }
	
	protected virtual void CustomStart()
	{
	}

	
	
	/// <summary>
	/// OnTriggerEnter
	/// <summary>
	public virtual void OnTriggerEnter(Collider other)
	{
		
		// Destroy only takes effect later in the frame; this guard stops an object already marked
		// dead from killing or dying again.
		if (state == InteractiveObjectState.eStateDead)
			return;
				
		InteractiveObjectBase otherIO = (InteractiveObjectBase)other.GetComponent(typeof(InteractiveObjectBase));
				  

		if (otherIO == null)
			return;


		// GetKiller returns the typeID of the winning side; when it matches neither side, nothing
		// happens. If both share that typeID, this object is the killer.
		int killerTypeID = gm.GetKiller(typeID, otherIO.typeID);

		GameObject killer, victim;
		InteractiveObjectBase killerIO , victimIO;
		if (killerTypeID == typeID)
		{
			killer = this.gameObject;
			victim = other.gameObject;
			killerIO = this;
			victimIO = otherIO;

		}
		else if (killerTypeID == otherIO.typeID)
		{
			killer = other.gameObject;
			victim = this.gameObject;
			killerIO = otherIO;
			victimIO = this;
		}
		else
			return;

        // A type 6 killer cannot reach a type 0 victim carrying an InteractiveObjectPlayer through
        // a wall. A ray between the two centres that hits anything on layer 26 cancels the kill.
        if((killerIO.typeID == 6) && (victimIO.typeID == 0))
        {
            InteractiveObjectPlayer plr = (InteractiveObjectPlayer)victimIO.GetComponent(typeof(InteractiveObjectPlayer));
            if (plr != null)
            {
                Ray ray = new Ray(killerIO.transform.position, victimIO.transform.position - killerIO.transform.position);
                RaycastHit[] hits = Physics.RaycastAll(ray, Vector3.Distance(killerIO.transform.position, victimIO.transform.position));
                int LayerWall = 26;

                foreach (RaycastHit hit in hits)
                {
                    Debug.Log("collide with : " + hit.collider.gameObject + " / " + hit.transform.gameObject.layer + " / " + LayerWall);
                    if (hit.transform.gameObject.layer == LayerWall)
                    {
                        return;
                    }
                }
            }
        }

        if (!victimIO.ValidateKillable())
        {
            return;
        }
        if (!killerIO.ValidateKill(victimIO))
        {
            return;
        }
        

		PlayerInfo mPlayerInfo = gm.GetPlayerInfo();

        Debug.Log("otherIO.valueOnDestroy : " + victimIO.valueOnDestroy);
        // Victims of type 0 give no score; any other victim adds its own valueOnDestroy.
        if (victimIO.typeID != 0)
        {
            mPlayerInfo.AddScore(victimIO.valueOnDestroy, victim.transform.position, GameMaster.ScoreType.Traps);
        }

        Debug.Log("killerIO.typeID : " + killerIO.typeID);
        // Die goes out first, so the victim is marked dead before the killer's KilledOther runs.
        victim.SendMessage("Die", killerIO.typeID);
        killer.SendMessage("KilledOther", victimIO);
		
	}




    ////////////////////
    // PUBLIC FUNCTION 
    ////////////////////
    public virtual void Die(int killerID)
    {
        if (m_DestroySfx != FabricManagerExt.SoundEvent.None)
        {
            m_AudioManager.PlaySFX_2D(m_DestroySfx, 0.0f);
        }

        if (destroyFX != null)
        {
            Instantiate(destroyFX, transform.position, Quaternion.identity);
        }
        // Broadcast before the state change, so listeners run while the object is still in the
        // normal state.
        Messenger.Broadcast("IOBase_Die");

        state = InteractiveObjectState.eStateDead;
        Destroy(gameObject);
    }



    public virtual void OnCollisionEnter(Collision collision)
    {
        // Requires the FX, a layer 26 collider and a pre-impact |x| + |y| speed above
        // m_SpeedShowTrail; for example, a last velocity of (6, 3) gives 9, which is above 8.
        if (m_SmokeTrail && collision.gameObject.layer == 26 && (Mathf.Abs(m_lastVelocity.x) + Mathf.Abs(m_lastVelocity.y)) > m_SpeedShowTrail)
        {
            m_SmokeEmiter.emit = true;
            m_touchWall = true;
            m_SmokeActive = true;

            // The current velocity has already absorbed the hit, so falling below half the
            // threshold (4 by default) means the impact nearly stopped the body, which triggers
            // the bump puff.
            if ((Mathf.Abs(this.mRigidbody.velocity.x) + Mathf.Abs(this.mRigidbody.velocity.y)) < (m_SpeedShowTrail / 2))
            {
                m_SmokeBumpTr.position = this.mTransform.position;
                Vector3 CameraEuler = CameraController.Instance.cam.transform.eulerAngles;
                // The puff faces the camera; with a flipped camera its particles are pushed along
                // negative Y.
                if (CameraController.Instance.isFlipped)
                {
                    m_SmokeBumpAnimator.force = new Vector3(0, -5, 0);
                }
                m_SmokeBump.transform.eulerAngles = CameraEuler;
                m_SmokeBumpEmiter.emit = true;
                // Stopping by name first restarts the one-second timer instead of running a second
                // one.
                StopCoroutine("StopBumpEmiter");
                StartCoroutine("StopBumpEmiter");
            }
        }
    }

	
	public virtual void OnCollisionExit(Collision collision)
	{
        if (m_SmokeTrail && collision.gameObject.layer == 26)
        {
            // Leaving a layer 26 collider turns the trail off whatever the speed.
            m_SmokeEmiter.emit = false;
            m_SmokeActive = false;
            m_touchWall = false;
        }
 	}
	
	
	public virtual void OnCollisionStay(Collision collision)
	{

		if (m_CollisionShere == true && m_Rigidbody != null)
		{
			bool friction = false;
            oTempvect = Vector3.zero;

			for (int i = 0; i < collision.contacts.Length; i++)
			{
                oTempvect.x = collision.contacts[i].point.x - m_Transform.position.x;
                oTempvect.y = collision.contacts[i].point.y - m_Transform.position.y;

				// The offset is taken in the XY plane only; a contact within m_FRICTION_angle of
				// gravity's direction lies under the body, for example directly below it with
				// gravity pointing down.
				if (Vector3.Angle(oTempvect, Physics.gravity) <= m_FRICTION_angle)
				{
					friction = true;
				}
			}

			if (friction == true)
			{
				if (!m_Rigidbody.isKinematic)
				{
					// Applied on each call, so with 0.05 a velocity of 10 becomes 9.5, then 9.025
					// on the next call while the contact lasts. Kinematic bodies are skipped.
					m_Rigidbody.velocity *= (1 - m_FRICTION_reduction);
				}
			}
            
		}
    }

    /// <summary>
    /// Repeats the OnCollisionEnter smoke logic for ongoing contacts: it restores the trail while
    /// the object stays fast on a wall and turns it off once slow. m_touchWall is set only on
    /// entering layer 26 and cleared on exit.
    /// </summary>
    public void CheckFxStillActive()
    {
        if (m_SmokeTrail)
        {
            if ((Mathf.Abs(m_lastVelocity.x) + Mathf.Abs(m_lastVelocity.y)) > m_SpeedShowTrail)
            {

                if (m_touchWall && m_SmokeActive == false)
                {
                    m_SmokeEmiter.emit = true;
                    m_SmokeActive = true;
                }

                if ((Mathf.Abs(this.mRigidbody.velocity.x) + Mathf.Abs(this.mRigidbody.velocity.y)) < (m_SpeedShowTrail / 2))
                {
                    m_SmokeBumpTr.position = this.mTransform.position;
                    Vector3 CameraEuler = CameraController.Instance.cam.transform.eulerAngles;
                    if (CameraController.Instance.isFlipped)
                    {
                        m_SmokeBumpAnimator.force = new Vector3(0, -5, 0);
                    }
                    m_SmokeBump.transform.eulerAngles = CameraEuler;
                    m_SmokeBumpEmiter.emit = true;
                    StopCoroutine("StopBumpEmiter");
                    StartCoroutine("StopBumpEmiter");
                }
            }
            else
            {
                m_SmokeEmiter.emit = false;
                m_SmokeActive = false;
            }
        }
    }



	public virtual void KilledOther(InteractiveObjectBase victimIO)
	{
	}

	/// <summary>
	/// The base killer accepts every victim; subclasses narrow this.
	/// </summary>
	public virtual bool ValidateKill(InteractiveObjectBase victimIO)
	{
		return true;
	}

    public virtual void ShowFront()
    {
    }

    public virtual void ShowBack()
    {
    }

    public virtual void StopSFX()
    {
    }

	IEnumerator  StopBumpEmiter() 
	{
		// A bump puff emits for one second after its latest start.
		yield return new WaitForSeconds(1.0f);
        m_SmokeBumpEmiter.emit = false;
    }

    public virtual bool ValidateKillable()
    {
        // An object already marked dead cannot be killed again.
        if (state == InteractiveObjectState.eStateDead)
        {
            return false;
        }
        return true;
    }
}
