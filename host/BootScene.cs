// Host: the boot scene - persistent managers, every menu screen and popup; it opens on the main menu.
using UnityEngine;
using Fabric;

/// <summary>
/// Builds the persistent boot objects in one pass. Build registers the prefabs, creates every
/// manager root asleep, fills the popups and screens, and then wakes all the roots together so that
/// they survive level loads.
/// </summary>
static class BootScene
{
	/// <summary>
	/// This is the single orthographic camera for all screens. Screens assigns it before its first
	/// Screen call, because Screen copies it into each screen's mCamera and would otherwise copy
	/// null.
	/// </summary>
	static Camera s_UICamera;

	public static void Build()
	{
		// This runs first because Popups and Screens call Prefabs.Get for the help and section
		// panels. Before registration, those lookups would return null.
		Prefabs.Register();

		// plug-ins: the audio engine and the GUI manager
		GameObject l_Audio = Make.Root("FabricManager");
		// The audio engine and its EventManager share one root, so they wake together in the Wake
		// loop.
		l_Audio.AddComponent<FabricManager>();
		l_Audio.AddComponent<EventManager>();
		Make.Root("UIManager").AddComponent<UIManager>();

		// game managers (audio, options and progression wake before the profile that fills them)
		Make.Root("LocalizationManager").AddComponent<LocalizationManager>();
		CurrentDataManager l_Data = Make.Root("CurrentDataManager").AddComponent<CurrentDataManager>();
		// Both XML assets are set while the root still sleeps, so they are in place before its
		// components wake. A missing asset, or one of another type, leaves the field null through
		// the as cast.
		l_Data.m_StaticXmlContent = Resources.Load("Data/StaticCurrentData") as TextAsset;
		l_Data.m_DefaultDynamicXmlContent = Resources.Load("Data/DefaultDynamicCurrentData") as TextAsset;
		GameObject l_Ext = Make.Root("FabricManagerExt");
		// The AudioListener sits on the FabricManagerExt root, so it is kept across level loads
		// with that root.
		l_Ext.AddComponent<AudioListener>();
		l_Ext.AddComponent<FabricManagerExt>();
		Make.Root("OptionsManager").AddComponent<OptionsManager>();
		Make.Root("ProgressionManager").AddComponent<ProgressionManager>();
		Make.Root("ProfileManager").AddComponent<ProfileManager>();
		Make.Root("AchievementManager").AddComponent<AchievementManager>();
		Make.Root("PurchaseManager").AddComponent<PurchaseManager>();
		GameObject l_Notif = Make.Root("NotificationManager");
		// The notification camera is an orthographic child of the same root, so it wakes and
		// persists with NotificationManager.
		l_Notif.AddComponent<NotificationManager>().m_Camera = Make.Cam(l_Notif, "NotificationCamera", true);
		Make.Root("UpdateManager").AddComponent<UpdateManager>();

		// Popups runs before Screens, so the PopupManager root is created, and therefore woken,
		// before the ApplicationManager root.
		Popups();
		Screens();
		// Each root made since Build began is activated here in creation order and marked
		// DontDestroyOnLoad. Popup and screen children stay hidden because Off deactivated them
		// individually.
		Make.Wake(true);

		// lengths of the one-shot sounds (the audio assets); loops have none
		foreach (string l_Event in new[] { "BtnClic", "BtnBack", "VicScrIn_1", "Unlock", "Achievement", "IdolLocked", "UIVortex", "Flip", "DoorOpen", "GearDoorOpen", "FireStart",
			"BoulderSmash", "SnowballSmash", "RaiderAttack", "DigDie", "DigHitHeavy", "DigHitMed", "DigHitLight", "DigIn", "DigOut" })
			EventManager.Instance.EventLengths[l_Event] = 0.5f;
		// The music intro and win stings get 4 instead of 0.5. The dictionary indexer overwrites,
		// so a name present in both lists would keep the value assigned last.
		foreach (string l_Event in new[] { "MusicIntro", "MusicIntroTR", "StngWin", "StngWinTR" })
			EventManager.Instance.EventLengths[l_Event] = 4f;
	}

	static void Popups()
	{
		GameObject l_Manager = Make.Root("PopupManager");
		l_Manager.AddComponent<PopupManager>();
		// One orthographic PopupCamera is shared by all four popups built below.
		Camera l_Camera = Make.Cam(l_Manager, "PopupCamera", true);

		// Each popup's widgets are parented under the Content mesh that Popup stored in mContent,
		// not under the popup object itself.
		PausePopup l_Pause = Popup<PausePopup>(l_Manager, l_Camera);
		l_Pause.m_Title = Make.Text(l_Pause.mContent.gameObject, "Title");
		l_Pause.m_ResumeBtn = Make.Button(l_Pause.mContent.gameObject, "ResumeBtn");
		l_Pause.m_QuitBtn = Make.Button(l_Pause.mContent.gameObject, "QuitBtn");

		HelpPopup l_Help = Popup<HelpPopup>(l_Manager, l_Camera);
		// HelpPopup takes the same registered panel prefab that HelpScreen uses.
		l_Help.m_RefPanel = Prefabs.Get("UI/HelpScrollListPanel");
		l_Help.m_CloseBtn = Make.Button(l_Help.mContent.gameObject, "CloseBtn");

		FailLevelPopup l_Fail = Popup<FailLevelPopup>(l_Manager, l_Camera);
		l_Fail.m_Title = Make.Text(l_Fail.mContent.gameObject, "Title");
		l_Fail.m_RetryBtn = Make.Button(l_Fail.mContent.gameObject, "RetryBtn");
		l_Fail.m_QuitBtn = Make.Button(l_Fail.mContent.gameObject, "QuitBtn");

		ConfirmPopup l_Confirm = Popup<ConfirmPopup>(l_Manager, l_Camera);
		l_Confirm.m_Title = Make.Text(l_Confirm.mContent.gameObject, "Title");
		l_Confirm.m_Message = Make.Text(l_Confirm.mContent.gameObject, "Message");
		l_Confirm.m_YesBtn = Make.Button(l_Confirm.mContent.gameObject, "YesBtn");
		l_Confirm.m_NoBtn = Make.Button(l_Confirm.mContent.gameObject, "NoBtn");
	}

	// a popup is a hidden child of PopupManager named after its type
	static T Popup<T>(GameObject i_Manager, Camera i_Camera) where T : AbstractPopup
	{
		// Off deactivates the child itself, so waking the PopupManager root leaves the popup
		// hidden. The object is named after the type, for example PausePopup.
		GameObject go = Make.Off(Make.Child(i_Manager, typeof(T).Name));
		T l_Popup = go.AddComponent<T>();
		l_Popup.mCamera = i_Camera;
		// Unlike a screen's Content, a popup's Content carries a MeshRenderer with the PopupBG
		// material.
		l_Popup.mContent = Make.MeshChild(go, "Content", "PopupBG").transform;
		return l_Popup;
	}

	static void Screens()
	{
		GameObject l_Manager = Make.Root("ApplicationManager");
		l_Manager.AddComponent<ApplicationManager>();
		// This assignment must come before the first Screen call below, since Screen reads
		// s_UICamera.
		s_UICamera = Make.Cam(l_Manager, "UICamera", true);

		MainMenuScreen l_Menu = Screen<MainMenuScreen>(l_Manager, "MainMenuScreen");
		GameObject c = l_Menu.mContent.gameObject;
		l_Menu.m_NumVersionQA = Make.Text(c, "NumVersionQA");
		l_Menu.m_PlayBtn = Make.Button(c, "PlayBtn");
		l_Menu.m_VaultBtn = Make.Button(c, "VaultBtn");
		l_Menu.m_OptionsBtn = Make.Button(c, "OptionsBtn");
		l_Menu.m_HelpBtn = Make.Button(c, "HelpBtn");
		l_Menu.m_UnlockFullGameBtn = Make.Button(c, "UnlockFullGameBtn");
		l_Menu.m_BuyFullGameBtn = Make.Button(c, "BuyFullGameBtn");
		l_Menu.m_GameCenter = Make.Button(c, "GameCenterBtn");
		// The same GameCenter button is stored twice, once as the UIButton and once as its
		// GameObject.
		l_Menu.m_GameCenterButton = l_Menu.m_GameCenter.gameObject;
		l_Menu.m_PlayHavenRequester = c.AddComponent<PlayHaven.PlayHavenContentRequester>();
		l_Menu.m_BuyText = Make.Sprite(c, "BuyText");
		// the info ticker: a fading text and picture cycling through three facts
		l_Menu.m_TextAnimation = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f), new Keyframe(0.8f, 1f), new Keyframe(1f, 0f));
		l_Menu.m_InfoText = Make.Text(c, "InfoText");
		l_Menu.m_MeshInfoText = l_Menu.m_InfoText.GetComponent<MeshRenderer>();
		l_Menu.m_MeshInfoTexture = Make.MeshChild(c, "InfoTexture", "InfoTexture").GetComponent<MeshRenderer>();
		string[] l_Textures = { "UIMainMenu_Info_Idol", "UIMainMenu_Info_Chest", "UIMainMenu_Info_Point" };
		l_Menu.m_Info = new MainMenuScreen.InfoConstructor[3];
		// Entry i takes enum value NBR_IDOL + i and texture l_Textures[i]. Its text anchor sits at
		// x 1, y -2 + i, so the three anchors are at y -2, -1 and 0.
		for (int i = 0; i < 3; i++)
			l_Menu.m_Info[i] = new MainMenuScreen.InfoConstructor
			{
				m_BaseInfo = MainMenuScreen.MAIN_MENU_INFO.NBR_IDOL + i,
				m_TextureName = l_Textures[i],
				m_TextPosition = Make.Child(c, "InfoTextPos" + i, 1f, -2f + i).transform,
				m_IsTextureActive = true
			};

		SectionScreen l_Section = Screen<SectionScreen>(l_Manager, "SectionScreen");
		c = l_Section.mContent.gameObject;
		l_Section.m_Title = Make.Text(c, "Title");
		l_Section.m_BackBtn = Make.Button(c, "BackBtn");
		l_Section.m_RefPanel = Prefabs.Get("UI/SectionScrollListPanel");
		l_Section.m_ScrollList = Make.Child(c, "ScrollList").AddComponent<UIScrollList>();
		l_Section.m_LevelInfo = Make.Text(c, "LevelInfo");

		HelpScreen l_HelpScreen = Screen<HelpScreen>(l_Manager, "HelpScreen");
		c = l_HelpScreen.mContent.gameObject;
		l_HelpScreen.m_Title = Make.Text(c, "Title");
		l_HelpScreen.m_RefPanel = Prefabs.Get("UI/HelpScrollListPanel");
		l_HelpScreen.m_ScrollList = Make.Child(c, "ScrollList").AddComponent<UIScrollList>();
		l_HelpScreen.m_BackBtn = Make.Button(c, "BackBtn");
		l_HelpScreen.m_PlayBtn = Make.Button(c, "PlayBtn");
		// The help list length is fixed here at 15.
		l_HelpScreen.m_HelpScrollListLength = 15;

		OptionScreen l_Option = Screen<OptionScreen>(l_Manager, "OptionScreen");
		c = l_Option.mContent.gameObject;
		l_Option.m_Title = Make.Text(c, "Title");
		l_Option.m_Credits_Btn = Make.Button(c, "CreditsBtn");
		l_Option.m_Back_Btn = Make.Button(c, "BackBtn");
		l_Option.m_SliderMusicVolume = Make.MeshChild(c, "SliderMusic", "Slider").AddComponent<UISlider>();
		l_Option.m_SliderSfxVolume = Make.MeshChild(c, "SliderSfx", "Slider").AddComponent<UISlider>();
		l_Option.m_FingerBtn = Make.Button(c, "FingerBtn");
		l_Option.m_MotionBtn = Make.Button(c, "MotionBtn");

		VictoryScreen l_Victory = Screen<VictoryScreen>(l_Manager, "VictoryScreen");
		c = l_Victory.mContent.gameObject;
		l_Victory.m_Title = Make.Text(c, "Title");
		l_Victory.m_ScoreText = Make.Text(c, "ScoreText");
		l_Victory.m_TotalText = Make.Text(c, "TotalText");
		l_Victory.m_ContinueBtn = Make.Button(c, "ContinueBtn");

		// screens without code of their own: a plain UIScreen, a title and a back button (ApplicationManager.ButtonBackOnClick)
		foreach (string l_Plain in new[] { "VaultScreen", "CreditScreen", "ControlScreen" })
		{
			GameObject go = Screen<UIScreen>(l_Manager, l_Plain).mContent.gameObject;
			// Replace strips the suffix, so VaultScreen gets the title Vault, CreditScreen Credit
			// and ControlScreen Control. The text and button are only parented under Content and
			// are not stored on the screen.
			Make.Text(go, "Title").Text = l_Plain.Replace("Screen", "");
			Make.Button(go, "BackBtn").Text = "Back";
		}
	}

	// a screen is a hidden child of ApplicationManager named after its SCREEN value
	static T Screen<T>(GameObject i_Manager, string i_Name) where T : AbstractScreen
	{
		// As with popups, the screen object is deactivated individually, so it stays hidden after
		// the ApplicationManager root wakes.
		GameObject go = Make.Off(Make.Child(i_Manager, i_Name));
		T l_Screen = go.AddComponent<T>();
		l_Screen.mCamera = s_UICamera;
		// Here Content is a bare child with no mesh, in contrast to a popup's Content.
		l_Screen.mContent = Make.Child(go, "Content").transform;
		return l_Screen;
	}
}
