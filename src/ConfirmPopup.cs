using UnityEngine;

/// <summary>
/// Question oui/non : affiche le message et appelle le callback du bouton presse.
/// </summary>
public class ConfirmPopup : AbstractPopup
{
	public enum ConfirmType
	{
		quit
	}

	public SpriteText m_Title;
	public SpriteText m_Message;
	public UIButton m_YesBtn;
	public UIButton m_NoBtn;

	private PopupManager.MessageConfirm m_Confirm;

	/// <summary>
	/// Remplit les textes et garde les callbacks.
	/// </summary>
	public void SetMessage(PopupManager.MessageConfirm i_Confirm)
	{
		m_Confirm = i_Confirm;

		m_Title.Text = i_Confirm.s_Title;
		m_Message.Text = i_Confirm.s_Message;
		m_YesBtn.Text = i_Confirm.s_TextBtnYes;
		m_NoBtn.Text = i_Confirm.s_TextBtnNo;
	}

	/// <summary>
	/// Event: bouton Oui.
	/// </summary>
	public void ButtonYesOnClick()
	{
		Answer(m_Confirm.s_CallBackYes);
	}

	/// <summary>
	/// Event: bouton Non.
	/// </summary>
	public void ButtonNoOnClick()
	{
		Answer(m_Confirm.s_CallBackNo);
	}

	private void Answer(Callback i_Callback)
	{
		CloseByButton(FabricManagerExt.SoundEvent.BtnClic);
		if (i_Callback != null)
			i_Callback();
	}
}
