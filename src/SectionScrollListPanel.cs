using UnityEngine;
using DravatroExtensionMethods;

/// <summary>
/// This class contains the logic to set up a section with the scrolling list behaviour
/// This script is attached to each section scrolling list found into the selection screen
/// </summary>
public class SectionScrollListPanel : MonoBehaviour
{
	#region Members
	
	private const string m_TEXTURE_PATH = "Textures/_Atlas_UISectionScrollListPanel_DynamicBG_D/";
	private const string m_PATH_COLLECTABLE_TEXTURE = "Textures/_Atlas_UISelectionScreen_LevelSelector_Collectable_D/";
	
	public StyleSheet m_MainStyleSheet; 
	/// <summary>
	/// The background mesh renderer of the section panel prefab
	/// </summary>
	public MeshRenderer m_BgMeshRenderer;
	/// <summary>
	/// The select button of the section panel prefab 
	/// </summary>
	public UIButton m_SelectButton;
	/// <summary>
	/// The title sprite text
	/// </summary>
	public SpriteText m_Title;
	/// <summary>
	/// The gameObject that contains every anim FX for the unlock session
	/// </summary>
	public GameObject m_FxUnlock;
	/// <summary>
	/// the anim FX of the crack around the background
	/// </summary>
	public PackedSprite m_FxCrack;
	/// <summary>
	/// The special script managing the anim events in the unlock session
	/// It's attached to the anim FX of the crack
	/// </summary>
	public SectionFxEvent m_CurrentFxEvent;
	/// <summary>
	/// This parameter allow to disable or enable the properties of this section (idols counter and relic) 
	/// </summary>
	public GameObject m_SectionProperties;
	/// <summary>
	/// The relic information
	/// </summary>
	public PackedSprite m_Relic;
	/// <summary>
	/// The idol counter
	/// </summary>
	public SpriteText m_IdolCounter;
	/// <summary>
	/// The God Ray FX
	/// </summary>
	public GameObject m_FxGodRay;
	
	private int m_SectionId;
	private int m_IdolCount;
	
	#endregion

	#region  Behaviour

	// Use this for object destruction
	void OnDestroy()
	{
		m_MainStyleSheet = null;
		m_BgMeshRenderer = null;
		m_SelectButton = null;
		m_Title = null;
		m_FxUnlock = null;
		m_FxCrack = null;
		m_CurrentFxEvent = null;
		m_SectionProperties = null;
		m_Relic = null;
		m_IdolCounter = null;
		m_FxGodRay = null;
	}

	// Use this for initialization
	public void Start()
	{
		m_FxUnlock.SetActive(false);
	}
	
	/// <summary>
	/// Stores data only; SetVisualInfos applies it to the display.
	/// </summary>
	public void SetInfos(int i_SectionId, string i_Title, int i_IdolCount)
	{
		m_SectionId = i_SectionId;
		m_Title.Text = i_Title;
		
		m_IdolCount = i_IdolCount;
	}
	
	public void SetVisualInfos(bool i_IsInProgress)
	{
		EnableProperties = true;
        
		// Moves the properties to layer 8, assumed by the camera that draws them.
		m_SectionProperties.gameObject.SetLayerRecursively(8);
		
		//Set Idol counter
		string _CounterIdol;
		
		// Pads to two digits, for example 7 becomes 07/.. when the level maximum gives the total
		// of three idols per level.
		if(m_IdolCount < 10)
		{
			_CounterIdol = "0" + m_IdolCount;
		}
		else 
		{
			_CounterIdol = m_IdolCount.ToString();
		}
		
		m_IdolCounter.Text = _CounterIdol + "/" + (CurrentDataManager.m_MAX_LEVEL_BY_SECTION * CurrentDataManager.m_MAX_IDOL_BY_LVL);
		
		//Set Relic
		string _Path = m_PATH_COLLECTABLE_TEXTURE + "UISelectionScreen_" 
			+ CurrentDataManager.Instance.StaticSectionList[m_SectionId].RelicName;
		
		if(i_IsInProgress)
		{
			_Path = _Path + "_Inprogress";
		}
		
		m_Relic.renderer.material.SetTexture("_MainTex",
					(Texture2D)(Resources.Load(_Path, typeof(Texture2D))));
	}
	
	public bool EnableProperties
	{
		set
		{
			m_SectionProperties.gameObject.SetActive(value);
		}
	}
	
	/// <summary>
	/// Turns the particle emitter and its renderer on or off together.
	/// </summary>
	public bool EnableGodRay
	{
		set
		{
			m_FxGodRay.particleEmitter.enabled = value;
			m_FxGodRay.particleEmitter.emit = value;
			m_FxGodRay.renderer.enabled = value;
		}
	}
	
	/// <summary>
	/// index is passed to the crack animation's event script before the effects start, so the
	/// events read the right value.
	/// </summary>
	public void PlayUnlock(int index = 0)
	{
        FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.Unlock, 0f);
		m_CurrentFxEvent.m_Index = index;
		m_FxUnlock.SetActive(true);
		m_FxUnlock.animation.Play();
		m_FxCrack.PlayAnim(0);
	}

	#endregion
}
