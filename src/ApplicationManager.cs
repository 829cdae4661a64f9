using UnityEngine;
using System.Collections;

/// <summary>
/// Passe d'un ecran a l'autre et charge les niveaux. Les ecrans sont les enfants de cet objet
/// nommes comme les valeurs de ApplicationConfig.SCREEN (inactifs au depart) ; il reste d'une scene a l'autre.
/// </summary>
public class ApplicationManager : MonoBehaviour
{
	public static ApplicationManager Instance;

	/// <summary>
	/// Ecran affiche au demarrage.
	/// </summary>
	public ApplicationConfig.SCREEN m_FirstScreen = ApplicationConfig.SCREEN.MainMenuScreen;
	/// <summary>
	/// Scene sans niveau ou l'on revient pour les menus (les ecrans et managers y survivent).
	/// </summary>
	public string m_MenuLevelName = "MainMenu";

	/// <summary>
	/// Ecran d'ou l'on vient ; un ecran peut le fixer avant LoadScreen pour savoir ou revenir.
	/// </summary>
	public ApplicationConfig.SCREEN LastScreen;

	private GameObject m_CurrentScreen;
	private ApplicationConfig.SCREEN m_CurrentScreenType;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// Au Start tous les managers du boot sont eveilles, le premier ecran peut les lire
	void Start()
	{
		LoadScreen(m_FirstScreen);
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// Cache l'ecran courant et affiche celui de i_Screen.
	/// </summary>
	public void LoadScreen(ApplicationConfig.SCREEN i_Screen)
	{
		Transform l_Screen = transform.Find(i_Screen.ToString());
		if (l_Screen == null)
		{
			Debug.LogError("ApplicationManager: no screen " + i_Screen);
			return;
		}

		if (m_CurrentScreen != null)
		{
			LastScreen = m_CurrentScreenType;
			HideCurrentScreen();
		}

		Debug.Log("Screen: " + i_Screen);
		m_CurrentScreen = l_Screen.gameObject;
		m_CurrentScreenType = i_Screen;

		// Vault, Credit et Control sont des ecrans simples sans code
		AbstractScreen l_Script = m_CurrentScreen.GetComponent<AbstractScreen>();
		if (l_Script != null)
			l_Script.ShowScreen();
		else
			m_CurrentScreen.SetActive(true);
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
		LoadLevel(m_MenuLevelName, 0f);
		FabricManagerExt.Instance.PlayMusic(FabricManagerExt.SoundEvent.MusicUI, false);
		LoadScreen(i_Screen);
	}

	private void HideCurrentScreen()
	{
		if (m_CurrentScreen == null)
			return;

		AbstractScreen l_Script = m_CurrentScreen.GetComponent<AbstractScreen>();
		if (l_Script != null)
			l_Script.HideScreen();
		else
			m_CurrentScreen.SetActive(false);

		m_CurrentScreen = null;
	}
}
