/*
 * Plays the linked crusher's hit sound, scaled by its last speed, when a layer 26 object enters.
 * While m_ReadyToPlay is false, an entry only rearms it.
 */
using UnityEngine;

public class SndHitCheck : MonoBehaviour {
	
	public InteractiveObjectCrush m_IntObject;
	
	public bool m_ReadyToPlay = true;
	
	void OnTriggerEnter (Collider i_Other) {
		if(i_Other.gameObject.layer == 26)
		{
			if(m_ReadyToPlay)
			{
				float l_LastVelocity = Mathf.Abs(m_IntObject.LastVelocity.x) + Mathf.Abs(m_IntObject.LastVelocity.y);
				m_IntObject.PlayHitSfx(l_LastVelocity);
			}else{
				m_ReadyToPlay = true;
			}
		}
	}
}
