using UnityEngine;

/// <summary>
/// Page d'aide du niveau (page m_HelpType de l'ecran d'aide), le jeu reprend a la fermeture.
/// </summary>
public class HelpPopup : AbstractPopup
{
	/// <summary>
	/// Ouvert a la demande (bouton d'aide du HUD) plutot que par le jeu.
	/// </summary>
	public static bool m_IsForced;
	/// <summary>
	/// Valeur de GameMaster.HELP_TYPE : index de la page (id_HelpScreen_Page{n}_...).
	/// </summary>
	public static int m_HelpType;

	/// <summary>
	/// Modele d'une page d'aide (le meme que celui de l'ecran d'aide).
	/// </summary>
	public GameObject m_RefPanel;
	public UIButton m_CloseBtn;

	private GameObject m_Page;

	public override void ShowPopup()
	{
		base.ShowPopup();

		// Une page neuve a chaque ouverture : SetInfos cache les lignes vides d'une page
		if (m_Page != null)
			Destroy(m_Page);
		m_Page = Instantiate(m_RefPanel) as GameObject;
		m_Page.name = "HelpPage";
		m_Page.transform.parent = transform;

		HelpScrollListPanel l_Script = m_Page.GetComponent<HelpScrollListPanel>();
		l_Script.m_MainStyleSheet.SetCameraRecursivly(mCamera);
		l_Script.SetInfos(m_HelpType);
		m_CloseBtn.Text = LocalizationManager.Instance.GetString("id_PausePopup_Button_Resume");
	}

	/// <summary>
	/// Event: ferme l'aide et rend le niveau.
	/// </summary>
	public void ButtonCloseOnClick()
	{
		ResumeLevel();
	}
}
