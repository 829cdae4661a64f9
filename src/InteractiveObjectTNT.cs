/*
 * Turns a crushable object into a timed explosive. The first Die call marks it dead, swaps its
 * material to a vertex-colored shader, broadcasts an event and starts the countdown. Update then
 * blends the tint from m_Color_A toward m_Color_B, and Detonate plays the optional sound and
 * effect and destroys the object once m_TimeDetonate has passed.
 */
using UnityEngine;
using Fabric;

public class InteractiveObjectTNT : InteractiveObjectCrush{
	public float m_TimeDetonate = 2.0f;
	
	public Color m_Color_A;
	public Color m_Color_B;
	
	private float m_TimeDone = 0.0f;
	private bool m_Active = false;
	private float m_DetonationPercent = 0.0f;
	
	private MeshRenderer mRefMeshRenderer;
	private Shader mRefShader;
	
	private Color m_MergeColor;
	
	protected override void CustomStart(){
		mRefMeshRenderer = this.gameObject.GetComponentInChildren<MeshRenderer>();
		
		mRefShader = Shader.Find("Mobile/Vertex Colored");
	}
	
	void Update () {
		if(m_Active){
			m_TimeDone += Time.deltaTime;
			
			if(m_TimeDone > m_TimeDetonate){
				Detonate();
			}
			
			// At 1.0 s of the default 2.0 s the tint is an even mix. On the detonating frame the
			// percent can exceed 1, since Destroy takes effect at frame end.
			m_DetonationPercent = m_TimeDone / m_TimeDetonate;
			
			setTint(m_DetonationPercent);
		}
	}
	
	private void ChangeMaterial(){
		mRefMeshRenderer.material.shader = mRefShader;
		
		mRefMeshRenderer.material.color = m_Color_A;
	}
	
	private void setTint(float l_Percent){
		m_MergeColor.r = m_Color_A.r * (1.0f - l_Percent) + m_Color_B.r * l_Percent;
		m_MergeColor.g = m_Color_A.g * (1.0f - l_Percent) + m_Color_B.g * l_Percent;
		m_MergeColor.b = m_Color_A.b * (1.0f - l_Percent) + m_Color_B.b * l_Percent;
		
		mRefMeshRenderer.material.color = m_MergeColor;
	}

	public virtual void Die(int killerID){
		Debug.Log("TNT DIE!!");
		
		// Repeat calls return early, so the countdown is not restarted and the broadcast fires
		// once.
		if(m_Active) return;
		
		state = InteractiveObjectState.eStateDead;
		
		ChangeMaterial();
		
		m_Active = true;
		
		Messenger.Broadcast("IOTnt_Die");
	}
	
	public void Detonate(){
		if(m_DestroySfx != FabricManagerExt.SoundEvent.None)
		{
			m_AudioManager.PlaySFX_2D(m_DestroySfx);
		}
		
		if(destroyFX != null)
		{
			Instantiate(destroyFX, transform.position, Quaternion.identity);
		}
		
		Destroy(gameObject);
	}
}
