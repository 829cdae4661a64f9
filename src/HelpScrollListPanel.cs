using UnityEngine;
/// <summary>
/// This class contains the logic to set up an help panel with informations page into the help screen
/// This script is attached to each help panel found into the help screen
/// </summary>
public class HelpScrollListPanel : MonoBehaviour
{
	#region Members
	
	/// <summary>
	/// Widened text and smaller left margin used when a line has no picture.
	/// </summary>
	private const float m_TEXT_WIDTH = 85f;
	private const float m_TEXT_MARGIN_LEFT = 8f;
	private const string m_TEXTURE_PATH = "Textures/_Atlas_UIHelp_Icon_D/";
	
	public SpriteText m_Title;
	public SpriteText[] m_Description = new SpriteText[0];
	public StyleSheet m_MainStyleSheet;
	public PackedSprite[] m_Picture = new PackedSprite[0];
	
	#endregion

	#region  Behaviour

	// Use this for object destruction
	void OnDestroy()
	{
		m_Title = null;
		m_Description = null;
		m_MainStyleSheet = null;
	}

	// Use this for initialization
	public void Start()
	{
	}
	
	/// <summary>
	/// Fills the title and each line from keys like id_HelpScreen_Page3_Label1; the literal [none]
	/// marks a missing entry. m_Picture must be at least as long as m_Description.
	/// </summary>
	public void SetInfos(int i_Index)
	{
		//Set title
		m_Title.Text = LocalizationManager.Instance.GetString(
			string.Format("id_HelpScreen_Page{0}_Title", i_Index));
		
		//Set description
		for(int i = 0; i < m_Description.Length; i++)
		{
			string _Text = LocalizationManager.Instance.GetString(
			string.Format("id_HelpScreen_Page{0}_Label{1}", i_Index, i + 1));
			
			if(_Text != "[none]")
			{
				m_Description[i].Text = _Text;
				
				string _Texture = LocalizationManager.Instance.GetString(
				string.Format("id_HelpScreen_Page{0}_Pict{1}", i_Index, i + 1));
				
				if(_Texture != "[none]")
				{
					m_Picture[i].renderer.material.SetTexture(
						"_MainTex",
						(Texture2D)(Resources.Load(m_TEXTURE_PATH + _Texture, typeof(Texture2D))));
				}
				else
				{
					m_Description[i].gameObject.GetComponent<StyleSheet>().width = m_TEXT_WIDTH;
					m_Description[i].gameObject.GetComponent<StyleSheet>().margin_left = m_TEXT_MARGIN_LEFT;
					
					m_Picture[i].gameObject.SetActive(false);
				}
			}
			else
			{
				// No text: the label hides, but a picture can still be shown alone.
				m_Description[i].gameObject.SetActive(false);
				
				string _Texture = LocalizationManager.Instance.GetString(
				string.Format("id_HelpScreen_Page{0}_Pict{1}", i_Index, i + 1));
				
				if(_Texture != "[none]")
				{
					m_Picture[i].renderer.material.SetTexture(
						"_MainTex",
						(Texture2D)(Resources.Load(m_TEXTURE_PATH + _Texture, typeof(Texture2D))));
				}
				else
				{
					m_Picture[i].gameObject.SetActive(false);
				}
			}
		}
	}
	#endregion
}
