/*
 * Switches which transform supplies light probe lighting for up to three meshes, toggling between
 * a back and a front anchor. Start caches one renderer per mesh transform, preferring a skinned
 * renderer. It then registers the component with TileManager. When the global anchor is used, it
 * replaces both anchors with the manager's defaults and applies the front one. SetBackAncor and
 * SetFrontAncor push the chosen anchor to every cached renderer.
 */
using UnityEngine;

public class ChangeProbeAchor : MonoBehaviour {
	
	public Transform m_AchorBack;
	public Transform m_AchorFront;
	
	public Transform m_MeshLevel;
	public Transform m_MeshLevel_2;
	public Transform m_MeshLevel_3;
	
	private MeshRenderer m_MeshRenderer;
	private SkinnedMeshRenderer m_SkinnedMeshRenderer;
	
	private MeshRenderer m_MeshRenderer_2;
	private SkinnedMeshRenderer m_SkinnedMeshRenderer_2;
	
	private MeshRenderer m_MeshRenderer_3;
	private SkinnedMeshRenderer m_SkinnedMeshRenderer_3;
	
	/// <summary>
	/// When true, Start discards any inspector-assigned anchors and takes the TileManager defaults
	/// instead.
	/// </summary>
	public bool m_UseGlobalAchor = true;
		
	void Start () {
		if(m_MeshLevel)
		{
			// At most one renderer per level is cached: a MeshRenderer is looked up only if no
			// SkinnedMeshRenderer exists, so the other field stays null and the anchor setters
			// skip it.
			m_SkinnedMeshRenderer = m_MeshLevel.GetComponent<SkinnedMeshRenderer>();
			if(m_SkinnedMeshRenderer == null)
			{
				m_MeshRenderer = m_MeshLevel.GetComponent<MeshRenderer>();
			}
		}
		
		if(m_MeshLevel_2 != null)
		{
			m_SkinnedMeshRenderer_2 = m_MeshLevel_2.GetComponent<SkinnedMeshRenderer>();
			if(m_SkinnedMeshRenderer_2 == null)
			{
				m_MeshRenderer_2 = m_MeshLevel_2.GetComponent<MeshRenderer>();
			}
		}
		
		if(m_MeshLevel_3 != null)
		{
			m_SkinnedMeshRenderer_3 = m_MeshLevel_3.GetComponent<SkinnedMeshRenderer>();
			if(m_SkinnedMeshRenderer_3 == null)
			{
				m_MeshRenderer_3 = m_MeshLevel_3.GetComponent<MeshRenderer>();
			}
		}

		// Registration happens before anchors are resolved and whatever m_UseGlobalAchor is set
		// to.
		TileManager.Instance.AddAchorToFlip(this);
		
		if(m_UseGlobalAchor)
		{
			m_AchorBack = TileManager.Instance.oDefault_BackAchor;	
			m_AchorFront = TileManager.Instance.oDefault_FrontAchor;
			
			// A missing default falls back to this object's own transform, so both anchors are
			// non-null after this block.
			if(m_AchorBack == null)
			{
				m_AchorBack = this.transform;
			}
				
			if(m_AchorFront == null)
			{
				m_AchorFront = this.transform;
			}
			
			// Front is the starting anchor. With m_UseGlobalAchor false, no anchor is applied
			// here, and renderers keep their own until a setter is called.
			SetFrontAncor();
		}
	}
	
	public void SetBackAncor()
	{
		// A null or destroyed back anchor makes this a no-op, leaving renderers on their previous
		// anchor. Null renderer fields, from an unset level or a level with neither renderer type,
		// are skipped.
		if(m_AchorBack)
		{
			if(m_MeshRenderer)
			{
				m_MeshRenderer.lightProbeAnchor = m_AchorBack;
			}
			
			if(m_SkinnedMeshRenderer)
			{
				m_SkinnedMeshRenderer.lightProbeAnchor = m_AchorBack;
			}
			
			if(m_MeshRenderer_2)
			{
				m_MeshRenderer_2.lightProbeAnchor = m_AchorBack;
			}
			
			if(m_SkinnedMeshRenderer_2)
			{
				m_SkinnedMeshRenderer_2.lightProbeAnchor = m_AchorBack;
			}
			
			if(m_MeshRenderer_3)
			{
				m_MeshRenderer_3.lightProbeAnchor = m_AchorBack;
			}
			
			if(m_SkinnedMeshRenderer_3)
			{
				m_SkinnedMeshRenderer_3.lightProbeAnchor = m_AchorBack;
			}
		}
	}
	
	public void SetFrontAncor()
	{
		// Same as SetBackAncor but with the front anchor; a missing front anchor leaves renderers
		// unchanged.
		if(m_AchorFront)
		{
			if(m_MeshRenderer)
			{
				m_MeshRenderer.lightProbeAnchor = m_AchorFront;
			}
			
			if(m_SkinnedMeshRenderer)
			{
				m_SkinnedMeshRenderer.lightProbeAnchor = m_AchorFront;
			}
			
			if(m_MeshRenderer_2)
			{
				m_MeshRenderer_2.lightProbeAnchor = m_AchorFront;
			}
			
			if(m_SkinnedMeshRenderer_2)
			{
				m_SkinnedMeshRenderer_2.lightProbeAnchor = m_AchorFront;
			}
			
			if(m_MeshRenderer_3)
			{
				m_MeshRenderer_3.lightProbeAnchor = m_AchorFront;
			}
			
			if(m_SkinnedMeshRenderer_3)
			{
				m_SkinnedMeshRenderer_3.lightProbeAnchor = m_AchorFront;
			}
		}
	}
}
