using UnityEngine;
using System.Collections;

/// <summary>
/// Passe d'un ecran a l'autre et charge les niveaux. Les ecrans sont les enfants de cet objet
/// nommes comme les valeurs de ApplicationConfig.SCREEN (inactifs au depart), chacun avec son AbstractScreen
/// (Vault, Credit et Control, sans code propre, un simple UIScreen) ; il reste d'une scene a l'autre.
/// </summary>
public class ApplicationManager : MonoBehaviour
{
	/// <summary>
	/// Scene sans niveau ou l'on revient pour les menus (les ecrans et managers y survivent).
	/// </summary>
	private const string m_MENU_LEVEL_NAME = "MainMenu";

	public static ApplicationManager Instance;

	/// <summary>
	/// Ecran d'ou l'on vient (LoadScreen le garde) ; ButtonBackOnClick y revient.
	/// </summary>
	public ApplicationConfig.SCREEN LastScreen;

	private AbstractScreen m_CurrentScreen;
	private ApplicationConfig.SCREEN m_CurrentScreenType;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// Au Start tous les managers du boot sont eveilles, le premier ecran peut les lire
	void Start()
	{
		LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
	}

	/// <summary>
	/// Cache l'ecran courant et affiche celui de i_Screen.
	/// </summary>
	public void LoadScreen(ApplicationConfig.SCREEN i_Screen)
	{
		if (m_CurrentScreen != null)
			LastScreen = m_CurrentScreenType;
		HideCurrentScreen();

		Debug.Log("Screen: " + i_Screen);
		m_CurrentScreen = transform.Find(i_Screen.ToString()).GetComponent<AbstractScreen>();
		m_CurrentScreenType = i_Screen;
		m_CurrentScreen.ShowScreen();
	}

	/// <summary>
	/// Event: bouton retour des ecrans simples, revient a LastScreen.
	/// </summary>
	public void ButtonBackOnClick()
	{
		LoadScreen(LastScreen);
	}

	/// <summary>
	/// Charge la scene i_Scene apres i_Delay secondes (tout de suite pour 0) ; l'ecran courant est cache.
	/// </summary>
	public void LoadLevel(string i_Scene, float i_Delay)
	{
		if (i_Delay > 0f)
		{
			StartCoroutine(LoadLevelDelayed(i_Scene, i_Delay));
			return;
		}

		HideCurrentScreen();
		Debug.Log("LoadLevel: " + i_Scene);
		Application.LoadLevel(i_Scene);
	}

	IEnumerator LoadLevelDelayed(string i_Scene, float i_Delay)
	{
		yield return new WaitForSeconds(i_Delay);
		LoadLevel(i_Scene, 0f);
	}

	/// <summary>
	/// Quitte le niveau pour la scene des menus et y affiche i_Screen.
	/// </summary>
	public void BackToMenu(ApplicationConfig.SCREEN i_Screen)
	{
		Time.timeScale = 1f;
		LoadLevel(m_MENU_LEVEL_NAME, 0f);
		FabricManagerExt.Instance.PlayMusic(FabricManagerExt.SoundEvent.MusicUI, false);
		LoadScreen(i_Screen);
	}

	private void HideCurrentScreen()
	{
		if (m_CurrentScreen == null)
			return;

		m_CurrentScreen.HideScreen();
		m_CurrentScreen = null;
	}
}
