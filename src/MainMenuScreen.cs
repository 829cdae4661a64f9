/*
 * Drives the main menu screen: its buttons load other screens, open a quit confirmation, start the
 * full-game purchase, or request the leaderboard and PlayHaven content, and it runs a looping info
 * panel. ShowScreen stores TextAnimation in m_TextCurveAction, which Update calls every frame.
 * TextAnimation fades the panel along m_TextAnimation and, at the end of each cycle, advances
 * m_InfoIndex and calls ChangeVisual to load the next entry's texture and statistic from
 * CurrentDataManager. HideScreen clears that callback and rewinds the panel to the first entry.
 * Start subscribes PurchaseSuccessfull to Google purchase events and OnDestroy unsubscribes it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.Scripting;
using ProtobufSPC;
using System.Text;
using System.Xml.Serialization;

using PlayHaven;

/// <summary>
/// Screen d'accueil
/// </summary>
public class MainMenuScreen : UIScreen 
{
	
	#region VARIABLE and Constructor
	
	/// <summary>
	/// Folder prefix under Resources that ChangeVisual joins with an entry's m_TextureName to load
	/// the panel texture.
	/// </summary>
	private const string m_TEXTURE_PATH = "Textures/_Atlas_UIMainMenu_Info/";
	
    /// <summary>
    /// Label pour numeros de version pour QA seulement.
    /// </summary>
    public SpriteText m_NumVersionQA;
    public UIButton m_PlayBtn;
    public UIButton m_VaultBtn;
    public UIButton m_OptionsBtn;
    public UIButton m_HelpBtn;
    public UIButton m_UnlockFullGameBtn;
    public UIButton m_BuyFullGameBtn;
    public UIButton m_GameCenter;
    public PlayHavenContentRequester m_PlayHavenRequester;
	public GameObject m_GameCenterButton;
	
	
	public AnimationCurve m_TextAnimation;
	public SpriteText m_InfoText;
	public MeshRenderer m_MeshInfoText;
	public MeshRenderer m_MeshInfoTexture;
	/// <summary>
	/// Entries the info panel shows in order, wrapping back to the first after the last;
	/// ChangeVisual indexes it with m_InfoIndex, so it must hold at least one entry.
	/// </summary>
	public InfoConstructor[] m_Info;
    public PackedSprite m_BuyText;
	
	/// <summary>
	/// One panel entry: which statistic to show, the texture to load under m_TEXTURE_PATH, the
	/// anchor whose local position the text takes, and whether the texture object is active.
	/// </summary>
	[System.Serializable]
	public class InfoConstructor
	{
		public MAIN_MENU_INFO m_BaseInfo;
		public string m_TextureName;
		public Transform m_TextPosition;
		public bool m_IsTextureActive;
	}
	
	public enum MAIN_MENU_INFO
	{
		NBR_IDOL = 240,
		NBR_CHEST,
		NBR_POINT
	}
	
	/// <summary>
	/// Set to TextAnimation in ShowScreen and cleared in HideScreen, so the panel animates only
	/// while the screen is shown.
	/// </summary>
	private Callback m_TextCurveAction;
    private int m_InfoIndex;
    private AdHub m_SamsungAd;
	
	/// <summary>
	/// Length in seconds of one fade cycle; the curve is sampled on m_TimeAccumulated divided by
	/// this value.
	/// </summary>
	public float m_AnimationTotalTime = 12f;
	/// <summary>
	/// Starts at 1 rather than 0, so with the default 12 seconds the first cycle lasts 11 seconds
	/// and begins at curve time 1/12.
	/// </summary>
	private float m_TimeAccumulated = 1f;

    #endregion


    /// <summary>
    /// Desaloue les ressources.
    /// </summary>
    protected override void OnDestroy() 
    {
        m_PlayBtn = null;
        m_VaultBtn = null;
        m_OptionsBtn = null;
        m_HelpBtn = null;
        m_UnlockFullGameBtn = null;
        m_GameCenter = null;
        m_BuyFullGameBtn = null;

        // Pairs with the subscription in Start, so a destroyed screen stops receiving purchase
        // events.
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSuccessfull;


		base.OnDestroy();
    }

    /// <summary>
    /// Methode appele au lancement du jeux.
    /// </summary>
    [ContextMenu("Update")]
    protected override void Awake() 
    {
        base.Awake();
		
		//Numero de version pour les QA seulement
		TextAsset versionNameFile = Resources.Load("BuildInfo/buildVersion") as TextAsset;
		// The QA version label is only filled when the build info text is non-empty.
		if (versionNameFile.text != string.Empty)
		{
			m_NumVersionQA.Text = "Version: " + versionNameFile.text;
		}
		
        // The buy button stays hidden when the full game is already owned or no connection is
        // reported.
        if (ProgressionManager.Instance.m_FullGame || PurchaseManager.Instance.GotInternet == false)
		{
			m_BuyFullGameBtn.gameObject.SetActive(false);
		}
		
		//On cache le bouton GameCenter
        m_GameCenterButton.gameObject.SetActive(false);

        if(m_PlayHavenRequester != null)
        {
            Debug.Log("PlayHaven --> init la pub");
            // Placement name sent with the PlayHaven content request for this screen.
            m_PlayHavenRequester.placement = "main_menu";
        }
		
    }

    /// <summary>
    /// Methode appele lorsque le script est active.
    /// </summary>
    protected override void Start() 
    {
		base.Start();

        m_BuyText.PlayAnim(Language.CurrentLanguage().ToString());

        // Hides the buy button once a Google purchase succeeds; removed again in OnDestroy.
        GoogleIABManager.purchaseSucceededEvent += PurchaseSuccessfull;

        //Play la musique de static
        m_AudioManager.PlayMusic(FabricManagerExt.SoundEvent.MusicUI, false);
        
        //On save le jeux
        ProfileManager.Instance.SaveGame();
		
		if(m_GameCenterButton != null)
		{
			m_GameCenterButton.SetActive(false);
		}
		

    }

    /// <summary>
    /// Methode appele a chaque frame.
    /// </summary>
    protected override void Update() 
    {
        base.Update();
        // Runs TextAnimation only while a screen showing has set it.
        if (m_TextCurveAction != null) m_TextCurveAction();
    }


    public void PurchaseSuccessfull(GooglePurchase i_Purchase)
    {
        m_BuyFullGameBtn.gameObject.SetActive(false);
    }

    private void PurchaseSuccessfull_Samsung(string ProductID)
    {
        m_BuyFullGameBtn.gameObject.SetActive(false);
    }
	
	private void TextAnimation()
	{
		// Clamping at m_AnimationTotalTime keeps the curve input within 0..1; for example, with a
		// total of 12 and 6 seconds elapsed, both renderers get alpha
		// m_TextAnimation.Evaluate(0.5).
		m_TimeAccumulated += Time.deltaTime;
		
		if(m_TimeAccumulated >= m_AnimationTotalTime)
		{
			m_TimeAccumulated = m_AnimationTotalTime;
		}
		
		m_MeshInfoText.material.SetColor("_Color", new Color(1f, 1f, 1f, m_TextAnimation.Evaluate(m_TimeAccumulated/ m_AnimationTotalTime)));
		m_MeshInfoTexture.material.SetColor("_Color", new Color(1f, 1f, 1f, m_TextAnimation.Evaluate(m_TimeAccumulated/ m_AnimationTotalTime)));
		
		// At the end of a cycle the clock restarts at 0 and the next entry is loaded; ChangeVisual
		// sets alpha to 0, then the next frame evaluates the curve from 0 again.
		if(m_TimeAccumulated >= m_AnimationTotalTime)
		{
			m_TimeAccumulated = 0f;
			m_InfoIndex++;
			ChangeVisual();
		}
		
		
	}
	
	private void ChangeVisual()
	{
		// Wraps past the last entry back to the first, so the cycle repeats indefinitely.
		if(m_InfoIndex >= m_Info.Length)
		{
			m_InfoIndex = 0;
		}
		
		string path = m_TEXTURE_PATH + m_Info[m_InfoIndex].m_TextureName;
		// Both renderers are made fully transparent before the texture swap, so the new entry
		// starts hidden until TextAnimation fades it in.
		m_MeshInfoText.material.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
		m_MeshInfoTexture.material.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
		m_MeshInfoTexture.material.SetTexture("_MainTex", (Texture2D)Resources.Load(path, typeof(Texture2D)));
		
		int compt;
		
		switch(m_Info[m_InfoIndex].m_BaseInfo)
		{
			case MAIN_MENU_INFO.NBR_CHEST:
				m_MeshInfoTexture.gameObject.SetActive(m_Info[m_InfoIndex].m_IsTextureActive);
				compt = 0;
				// Counts completed sections among the first m_MAX_SECTION entries; with three
				// complete and m_MAX_SECTION of 8, the text reads "3/8".
				for(int i = 0; i < CurrentDataManager.m_MAX_SECTION;i ++)
				{
					if(CurrentDataManager.Instance.DynamicSectionList[i].IsComplete)
					{
						compt ++;
					}
				}
				m_InfoText.Text = compt + "/" + CurrentDataManager.m_MAX_SECTION;
				m_InfoText.gameObject.transform.localPosition = m_Info[m_InfoIndex].m_TextPosition.localPosition;
			break;
			
			case MAIN_MENU_INFO.NBR_IDOL:
				m_MeshInfoTexture.gameObject.SetActive(m_Info[m_InfoIndex].m_IsTextureActive);
				// The denominator is idols per level times the number of levels, e.g. 3 per level
				// over 10 levels gives "/30".
				m_InfoText.Text = CurrentDataManager.Instance.TotalNumberOfIdol + "/" + CurrentDataManager.m_MAX_IDOL_BY_LVL * CurrentDataManager.m_MAX_LEVEL;
				m_InfoText.gameObject.transform.localPosition = m_Info[m_InfoIndex].m_TextPosition.localPosition;
			break;
			case MAIN_MENU_INFO.NBR_POINT:
				m_MeshInfoTexture.gameObject.SetActive(m_Info[m_InfoIndex].m_IsTextureActive);
				// A format made only of '#' placeholders prints nothing for 0, hence the explicit
				// "0"; 1234567 becomes "1,234,567" with the culture's group separator, and
				// negative totals also show "0".
				if(CurrentDataManager.Instance.TotalBestScore > 0)
				{
					m_InfoText.Text = string.Format("{0:###,###,###,###,###}",CurrentDataManager.Instance.TotalBestScore) + string.Empty;
				}
				else
				{
					m_InfoText.Text = "0";
				}
				m_InfoText.gameObject.transform.localPosition = m_Info[m_InfoIndex].m_TextPosition.localPosition;
			break;
		}
	}

    public void Button_BACK_OnClick()
    {
        // Opens a quit confirmation; Yes saves and quits the application, No only closes the
        // popup.
        PopupManager.AskConfirmation((new PopupManager.MessageConfirm
        {
            s_Message = LocalizationManager.Instance.GetString("id_QuitPopup_Label1"),
            s_Title = string.Empty,

            s_TextBtnNo = LocalizationManager.Instance.GetString("id_GenericText_Cancel"),
            s_TextBtnYes = LocalizationManager.Instance.GetString("id_GenericText_Yes"),

            s_CallBackNo = this.ConfirmQuitNo,
            s_CallBackYes = this.ConfirmQuitYes,

            s_MessageListenerConfirmNo = "ConfirmQuitNo",
            s_MessageListenerConfirmYes = "ConfirmQuitYes",

        }), ConfirmPopup.ConfirmType.quit);
        PlayButtonSfx();

    }

    private void ConfirmQuitYes()
    {
        // Saves the profile before quitting so progress is written out.
        ProfileManager.Instance.SaveGame();
        Application.Quit();
    }
    private void ConfirmQuitNo()
    {        
    }



    /// <summary>
    /// Methode appele lorsque le screen est accede.
    /// </summary>
    protected override void UnlockScreen() 
    {
        base.UnlockScreen();
    }

    /// <summary>
    /// Methode appele lorsque le screen est quitte.
    /// </summary>
    public override void HideScreen() 
    {
        base.HideScreen();
		
		// Rewinds the panel to the first entry and shows it at alpha 0, so the next showing starts
		// from the beginning.
		m_InfoIndex = 0;
		ChangeVisual();
		
		m_TextCurveAction = null;
    }

    /// <summary>
    /// Affichage de l'ecran.
    /// </summary>
    public override void ShowScreen() 
    {
        base.ShowScreen();
		
		
		// Starts the info panel animation, which Update then drives every frame.
		m_TextCurveAction = this.TextAnimation;
		
        //update label de bouton selon la localization actuelle
        m_PlayBtn.Text = LocalizationManager.Instance.GetString("id_MainMenuScreen_Button_Play");
        m_VaultBtn.Text = LocalizationManager.Instance.GetString("id_SectionScreen_Button_Vault");
        m_OptionsBtn.Text = LocalizationManager.Instance.GetString("id_MainMenuScreen_Button_Options");
        m_HelpBtn.Text = LocalizationManager.Instance.GetString("id_MainMenuScreen_Button_Help");
		
		
		if(CurrentDataManager.Instance.IsFullGameUnlock)
		{
			EnableUnlockGameElements(false);
		}
		
    }

    /// <summary>
    /// Event: Bouton pour redirige sur l'ecran des sections.
    /// </summary>
    public void ButtonPlayOnClick() 
    {
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.SectionScreen);
        PlayButtonSfx();
    }

    public void ButtonBuyFullOnClick()
    {
        Debug.Log("ButtonBuyFullOnClick");
        Debug.Log("Android");
        Debug.Log("GooglePlay");


        if (true == PurchaseManager.Instance.m_UseGaldavoBundle)
        {
            // The flag selects which of the two Google Play product IDs held by ProfileManager is
            // purchased.
            PurchaseManager.Instance.PurchaseProduct(ProfileManager.Instance.m_GooglePlayProductID);
        } 
        else
        {
            PurchaseManager.Instance.PurchaseProduct(ProfileManager.Instance.m_GooglePlayProductIDClient);
        }
	}

    /// <summary>
    /// Event: Bouton pour etre redirige sur le coffre.
    /// </summary>
    public void ButtonVaultOnClick() 
    {
        // Records the main menu as LastScreen before loading the vault.
        ApplicationManager.Instance.LastScreen = ApplicationConfig.SCREEN.MainMenuScreen;
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.VaultScreen);
        PlayButtonSfx();
    }

    /// <summary>
    /// Event: Bouton pour redirige sur l'ecran d'aide.
    /// </summary>
    public void ButtonHelpOnClick() 
    {
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.HelpScreen);
        PlayButtonSfx();
    }
	
	/// <summary>
    /// Event: Bouton pour Deverouiller tout.
    /// </summary>
	public void ButtonCheatUnlockAllOnClick()
	{
		// Marks every section unlocked and complete, and every level unlocked, complete and played
		// with all three idols found, then saves the data and sets the full-game flag.
		for(int i = 0; i < CurrentDataManager.Instance.DynamicSectionList.Length; i ++)
		{
			CurrentDataManager.Instance.DynamicSectionList[i].IsUnlock = true;
            CurrentDataManager.Instance.DynamicSectionList[i].IsComplete = true;
            CurrentDataManager.Instance.DynamicSectionList[i].IsPlayed = false;
		}
		
		for(int i = 0; i < CurrentDataManager.Instance.DynamicLevelList.Length; i++)
		{
			CurrentDataManager.Instance.DynamicLevelList[i].IsUnlock = true;
            CurrentDataManager.Instance.DynamicLevelList[i].IsComplete = true;
            CurrentDataManager.Instance.DynamicLevelList[i].IsPlayed = true;
            CurrentDataManager.Instance.DynamicLevelList[i].CurrentIdolInfo.IsFirstIdolFounded = true;
            CurrentDataManager.Instance.DynamicLevelList[i].CurrentIdolInfo.IsSecondIdolFounded = true;
            CurrentDataManager.Instance.DynamicLevelList[i].CurrentIdolInfo.IsThirdIdolFounded = true;
		}
		
		CurrentDataManager.Instance.SaveDynamicCurrentDataXml();
		
        PlayButtonSfx();

        ProgressionManager.Instance.m_FullGame = true;
	}

    /// <summary>
	/// Event: Bouton pour redirige sur l'ecran des options.
	/// </summary>
	public void ButtonOptionsOnClick()
	{
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.OptionScreen);
        PlayButtonSfx();
	}
	
	private void EnableUnlockGameElements(bool i_Enable)
	{
	}
	
	/// <summary>
    /// Event: Bouton pour Deverouiller tout.
	/// </summary>
	public void ButtonUnlockFullGameOnClick()
	{
	}

    /// <summary>
    /// Runs only once: if the full game is already unlocked, it skips straight to the sound, popup
    /// close and coroutine stop.
    /// </summary>
    private void UnlockFullGame()
    {
        if (CurrentDataManager.Instance.IsFullGameUnlock == false)
        {
            EnableUnlockGameElements(false);
            CurrentDataManager.Instance.IsFullGameUnlock = true;

            // Section 2 is unlocked here only when section 1 was already completed.
            if (CurrentDataManager.Instance.DynamicSectionList[1].IsComplete == true)
            {
                CurrentDataManager.Instance.DynamicSectionList[2].IsUnlock = true;
            }

            CurrentDataManager.Instance.SaveDynamicCurrentDataXml();

            EnableUnlockGameElements(false);
        }
        PlayButtonSfx();
        
        //fermer le popup de loading
        Messenger.Broadcast(LoadingPopup.m_CLOSE_LOADING_POPUP);
        
        StopCoroutine("SafetyNetInfiniteLoading");
    }
	
    /// <summary>
    /// Event: Bouton pour afficher le classement.
    /// </summary>
    public void ButtonGameCenterOnClick()
    {
        // Afficher la vue des scores
        Debug.Log("Call GameCenter !");
        GameCenterController.ViewLeaderboard();
        PlayButtonSfx();
    }

    public void ShowMoreGames()
    {
        Debug.Log("ShowMoreGames");
        // Asks PlayHaven for the "more_games" content placement.
        PlayHavenManager.instance.ContentRequest("more_games", true);
    }

    /// <summary>
    /// Closes the loading popup after 120 seconds if nothing has closed it first.
    /// </summary>
    private IEnumerator SafetyNetInfiniteLoading() 
    {
        yield return new WaitForSeconds(120);
        
        Messenger.Broadcast(LoadingPopup.m_CLOSE_LOADING_POPUP);
    }
}
