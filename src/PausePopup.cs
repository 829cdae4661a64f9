using UnityEngine;

/// <summary>
/// Pause du niveau (le HUD a mis Time.timeScale a 0 et cache son contenu) : reprendre ou quitter.
/// </summary>
public class PausePopup : AbstractPopup
{
	public SpriteText m_Title;
	public UIButton m_ResumeBtn;
	public UIButton m_QuitBtn;

	public override void ShowPopup()
	{
		base.ShowPopup();
		m_Title.Text = LocalizationManager.Instance.GetString("id_PausePopup_Title");
		m_ResumeBtn.Text = LocalizationManager.Instance.GetString("id_PausePopup_Button_Resume");
		m_QuitBtn.Text = LocalizationManager.Instance.GetString("id_PausePopup_Button_Quit");
	}

	/// <summary>
	/// Event: rend le niveau, le temps repart.
	/// </summary>
	public void ButtonResumeOnClick()
	{
		ResumeLevel();
	}

	/// <summary>
	/// Event: quitte le niveau pour le menu principal.
	/// </summary>
	public void ButtonQuitOnClick()
	{
		QuitLevel();
	}
}
