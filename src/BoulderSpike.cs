using UnityEngine;

/// <summary>
/// Toggles spike patches on a snowball: the player passing through shows them, and 3 seconds of
/// FixedUpdate over ground hides them.
/// </summary>
public class BoulderSpike : MonoBehaviour {
	
	// A ref to the main snowball
	private InteractiveObjectSnowball oSnowball;
	
	// A ref to the spike pattern
	public GameObject SpikePatch_1;
	public GameObject SpikePatch_2;
	
	// A bool to show the spike is shown
	private bool m_SpikeShown	= false;
	
	// A timer to see how long the Spike is applied
	private float m_TimeOnGroundToLoseSpike = 3.0f;
	private float m_TimeOnGroundDone = 0.0f;
	
	// Bool to know if we're over the gorund or the air (ft the gemitron)
	private bool m_OverGround	= false;
	
	// Use this for initialization
	void Start () {

		HideSpike();
		
		// Expects an InteractiveObjectSnowball on the parent; ShowSpike throws if it is missing.
		oSnowball = transform.parent.GetComponent<InteractiveObjectSnowball>();
	}
	
	void FixedUpdate () {
	
		// If we're over the ground
		if(m_OverGround == true)
		{
			// Add to the counter
			m_TimeOnGroundDone += Time.fixedDeltaTime;
			// If time elapsed has completed
			if(m_TimeOnGroundDone >= m_TimeOnGroundToLoseSpike)
			{
				// Do it
				HideSpike();
			}	
		}
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		// If the Spike is Shown
		if(m_SpikeShown)
		{
			// If over ground
			if(other.gameObject.layer == 26)
			{
				// Set the bool
				m_OverGround = true;
			}
			
			// Trigger the player, if it's there
			InteractiveObjectPlayer oPlayerScript = other.gameObject.GetComponent<InteractiveObjectPlayer>();		
			if(oPlayerScript != null)
			{
				// Kill the player and trigger the whole game pause thing
				oPlayerScript.Die(1);
			}				
		}
		else
		{
			
			// Test if it's the player that's passing thru
			InteractiveObjectBase oScript = (InteractiveObjectBase)other.GetComponent(typeof(InteractiveObjectBase));
			// Colliders without InteractiveObjectBase are ignored while spikes are hidden.
			if(oScript == null) return;
			
			// A nice function to see if we encounter the player
			if(oScript.typeID == 1)
			{
				ShowSpike();
			}
			
		}		
	}
	
	void OnTriggerExit(Collider other)
	{
	
		// If the Spike is shown
		if(m_SpikeShown)
		{
			// If the curent thing is the tile layer
			if(other.gameObject.layer == 26)
			{
				// Set the bool
				m_OverGround = false;
			}
						
		}
			
	}
	
	void ShowSpike()
	{
		m_SpikeShown = true;
		
		// Resets the ground timer so each show gets a full 3 seconds.
		m_TimeOnGroundDone = 0.0f;
		
		SpikePatch_1.SetActive(true);
		SpikePatch_2.SetActive(true);	
		
		// Tell the boulder to show flake
		oSnowball.IncrementSize();	
	}

	void HideSpike()
	{
		m_SpikeShown = false;
		// Clearing this stops the timer until spikes are shown and ground is entered again.
		m_OverGround = false;		
		
		SpikePatch_1.SetActive(false);
		SpikePatch_2.SetActive(false);
	}

	// Property to know if the spike is shown
	public bool SpikeShown
	{ get { return m_SpikeShown; } }

}
