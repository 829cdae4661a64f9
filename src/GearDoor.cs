/*
 * Unlocks gear doors the same way as key doors, but the key colour is this component's own field.
 * That colour tints both the star effect sent through FX_KeyStar.moveToGearDoor and the immediate
 * Open used when no star prefab is set. Open tints the effect, plays the gear door sound and
 * destroys the object.
 */
using UnityEngine;

public class GearDoor : MonoBehaviour
{
	// fx prefab
	public GameObject unlockFX;
	public GameObject keyStartFX;
	
	public Color mKeyColor;
	
	private FabricManagerExt m_AudioManager;
	
	// Use this for initialization
	void Start()
	{
		m_AudioManager = FabricManagerExt.Instance;
	}
	
	public void Unlock(Vector3 l_KeyPosition)
	{
		if (keyStartFX != null)
		{
			GameObject o = (GameObject)GameObject.Instantiate(keyStartFX, l_KeyPosition, Quaternion.identity);
			FX_KeyStar oStar = o.GetComponent<FX_KeyStar>();
			oStar.moveToGearDoor(this,mKeyColor);
		}
		else
		{
			this.Open(mKeyColor);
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
				m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.GearDoorOpen, o, 0);
			}

        }	
		
		
        // The door is destroyed whether or not an effect was spawned.
        Destroy(gameObject);
	}
}
