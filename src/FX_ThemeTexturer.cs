/*
 * Chooses the particle texture once, in Awake, from the current section's world ID: 0, 1 and 2
 * pick the three textures in field order, and any other ID leaves the material unchanged.
 */
using UnityEngine;

public class FX_ThemeTexturer : MonoBehaviour
{
	public Texture2D			m_AztecTexture;
	public Texture2D			m_ArcticTexture;
	public Texture2D			m_WWestTexture;
	
	public ParticleRenderer		m_ParticleRenderer;
	
	private void Awake(){
		switch( CurrentDataManager.Instance.CurrentStaticSectionInfo.WorldID ){
			case 0: m_ParticleRenderer.material.SetTexture( "_MainTex", m_AztecTexture); 	break;
			case 1: m_ParticleRenderer.material.SetTexture( "_MainTex", m_ArcticTexture); 	break;
			case 2: m_ParticleRenderer.material.SetTexture( "_MainTex", m_WWestTexture); 	break;
		}
	}
}
