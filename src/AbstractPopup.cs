using UnityEngine;

/// <summary>
/// Base des popups : une petite machine a etats jouee a chaque frame.
/// 0 PreProcess, 1 ProcessIntro, 2 ProcessIdle (attend les boutons), 3 ProcessOut.
/// </summary>
public class AbstractPopup : MonoBehaviour
{
	/// <summary>
	/// Etat courant du popup, change par SetState.
	/// </summary>
	public class PopupState
	{
		private int m_State;

		public int State
		{
			get { return m_State; }
		}

		public void SetState(int i_State)
		{
			m_State = i_State;
		}
	}

	public Camera mCamera;
	public Transform mContent;
	/// <summary>
	/// Frames a attendre avant l'apparition (compte par PreProcess des notifications).
	/// </summary>
	public int mTimerShowPopup;

	protected PopupState m_PopupState;

	protected virtual void Awake()
	{
		m_PopupState = new PopupState();
	}

	protected virtual void Update()
	{
		switch (m_PopupState.State)
		{
			case 0: PreProcess(); break;
			case 1: ProcessIntro(); break;
			case 2: ProcessIdle(); break;
			case 3: ProcessOut(); break;
		}
	}

	protected virtual void OnDestroy()
	{
	}

	/// <summary>
	/// Ouvre le popup (PopupManager l'appelle) : actif et repart de l'etat 0.
	/// </summary>
	public virtual void ShowPopup()
	{
		gameObject.SetActive(true);
		m_PopupState.SetState(0);
	}

	protected virtual void PreProcess()
	{
		m_PopupState.SetState(1);
	}

	protected virtual void ProcessIntro()
	{
		m_PopupState.SetState(2);
	}

	protected virtual void ProcessIdle()
	{
	}

	protected virtual void ProcessOut()
	{
		ChangeCloseStateOut();
	}

	/// <summary>
	/// Demande la sortie : le popup passe a l'etat 3.
	/// </summary>
	protected virtual void ChangeEnterStateOut()
	{
		m_PopupState.SetState(3);
	}

	/// <summary>
	/// Fin de la sortie : le popup se cache (ShowPopup le reprend a l'etat 0).
	/// </summary>
	protected void ChangeCloseStateOut()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Un bouton ferme le popup : le jeu reprend la main, le popup sort a la frame suivante.
	/// </summary>
	protected void CloseByButton(FabricManagerExt.SoundEvent i_Sfx)
	{
		PopupManager.Instance.popupOpen = false;
		ChangeEnterStateOut();
		FabricManagerExt.Instance.PlaySFX_2D(i_Sfx, 0f);
	}

	/// <summary>
	/// Rend le niveau (pause, aide) : le temps repart et le HUD revient.
	/// </summary>
	protected void ResumeLevel()
	{
		Time.timeScale = 1f;
		HUDGameScreen.Instance.ShowAll();
		CloseByButton(FabricManagerExt.SoundEvent.BtnClic);
	}

	/// <summary>
	/// Quitte le niveau pour le menu principal (pause, echec).
	/// </summary>
	protected void QuitLevel()
	{
		CloseByButton(FabricManagerExt.SoundEvent.BtnBack);
		ApplicationManager.Instance.BackToMenu(ApplicationConfig.SCREEN.MainMenuScreen);
	}

	public static void SetLayerRecursively(GameObject i_Object, int i_Layer)
	{
		DravatroExtensionMethods.GameObjectExtensions.SetLayerRecursively(i_Object, i_Layer);
	}
}
