using UnityEngine;

/// <summary>
/// Le joueur est mort : recommencer le niveau ou quitter.
/// </summary>
public class FailLevelPopup : AbstractPopup
{
	public SpriteText m_Title;
	public UIButton m_RetryBtn;
	public UIButton m_QuitBtn;

	public override void ShowPopup()
	{
		base.ShowPopup();
		m_Title.Text = LocalizationManager.Instance.GetString("id_FailPopup_Title");
		m_RetryBtn.Text = LocalizationManager.Instance.GetString("id_FailPopup_Button_Retry");
		m_QuitBtn.Text = LocalizationManager.Instance.GetString("id_FailPopup_Button_Quit");
	}

	/// <summary>
	/// Event: recharge le niveau en cours.
	/// </summary>
	public void ButtonRetryOnClick()
	{
		CloseByButton(FabricManagerExt.SoundEvent.BtnClic);
		ApplicationManager.Instance.LoadLevel(Application.loadedLevelName, 0f);
	}

	/// <summary>
	/// Event: quitte le niveau pour le menu principal.
	/// </summary>
	public void ButtonQuitOnClick()
	{
		QuitLevel();
	}
}
