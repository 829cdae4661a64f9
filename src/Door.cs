/*
 * Removes a door when a key is used on it. Unlock either launches a key-star effect from the key
 * toward this door or opens the door at once. Open plays the unlock effect and sound, then
 * destroys the door object.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
	// fx prefab
	public GameObject unlockFX;
	public GameObject keyStartFX;
	
	private FabricManagerExt m_AudioManager;

    // Use this for initialization
	void Start()
	{
		// Registers the door's material so its shader is swapped once for the current device tier.
		TileManager.Instance.setWeakSetting("Door",gameObject,TileManager.Instance.weakDevice());
		m_AudioManager = FabricManagerExt.Instance;
	}
	
	
	public void Unlock(Vector3 l_KeyPosition, Color mKeyColor)
	{
		if (keyStartFX != null)
		{
			GameObject o = (GameObject)GameObject.Instantiate(keyStartFX, l_KeyPosition, Quaternion.identity);
			FX_KeyStar oStar = o.GetComponent<FX_KeyStar>();		
			
			oStar.moveToDoor(this,mKeyColor);
		}
		else
		{
			// Without a star prefab the door opens immediately, tinted white rather than with the
			// key colour.
			this.Open(Color.white);
		}
	}
		
	public void Open(Color mKeyTint)
	{
		if (unlockFX != null)
		{
			GameObject o = (GameObject)GameObject.Instantiate(unlockFX, transform.position, Quaternion.identity);
			ParticleRenderer renderer = o.GetComponent<ParticleRenderer>();
			if (renderer)
				renderer.material.color = mKeyTint;
			
			if(Fabric.EventManager.Instance != null)
			{
				m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.DoorOpen, o, 0);
			}
						
		}
		
        Destroy(gameObject);
	}
}
