using UnityEngine;

/// <summary>
/// This class contains event method called by the animations
/// </summary>
public class SectionScrollListPanelEvent : MonoBehaviour
{
	#region Members
	
	/// <summary>
	/// The currently script of the main SectionScrollListPanel
	/// </summary>
	public SectionScrollListPanel m_SectionScrollList;
	
	#endregion

	#region  Behaviour
	
	// Use this for object destruction
	void OnDestroy()
	{
		m_SectionScrollList = null;
	}

	public void onAnimationEnded()
	{
	}

	#endregion
}
