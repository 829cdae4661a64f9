/*
 * Runs the options screen. ShowScreen localizes labels, loads the music and SFX sliders from
 * OptionsManager and attaches SlideChange to both, and HideScreen detaches it. SlideChange writes
 * a changed slider value back to OptionsManager and the audio manager, playing a click for SFX
 * changes. The two control buttons act as a toggle between finger and accelerometer camera
 * control, with only the button for the other mode visible, and Back saves the profile and returns
 * to the main menu.
 */
using UnityEngine;
using System.Text;
using ProtobufSPC;

/// <summary>
/// Screen des options du jeu.
/// </summary>
public class OptionScreen : UIScreen 
{
    #region Variable and Constructor

    public SpriteText m_Title;
    public UIButton m_Credits_Btn;
    public UIButton m_Back_Btn;
    public UISlider m_SliderMusicVolume;
    public UISlider m_SliderSfxVolume;
    public UIButton m_FingerBtn;
    public UIButton m_MotionBtn;

    /// <summary>
    /// Frame countdown reset to m_PlaySFXSlideUpdateTodo in Awake and on each SFX slider change,
    /// then lowered once per frame in Update.
    /// </summary>
    private int m_PlaySFXSlideUpdate;
    private bool m_SFXEnable;

    

    private int m_PlaySFXSlideUpdateTodo = 5;

    #endregion

    /// <summary>
    /// Methode appele au lancement du jeux.
    /// </summary>
    protected override void Awake() 
    {
        base.Awake();

        // Starts the countdown full, at 5 by default.
        m_PlaySFXSlideUpdate = m_PlaySFXSlideUpdateTodo;
    }

    /// <summary>
    /// Desaloue les ressources.
    /// </summary>
    protected override void OnDestroy() 
    {
        m_Title = null;
        m_Back_Btn = null;
        m_SliderMusicVolume = null;       
        m_SliderSfxVolume = null;
        m_FingerBtn = null;
        m_MotionBtn = null;

        base.OnDestroy();
    }
    private void Update()
    {
        base.Update();
        
        // Decrements once per frame and clamps to -1..5; from 5 it reaches -1 after six frames and
        // stays there until reset.
        m_PlaySFXSlideUpdate = Mathf.Clamp(m_PlaySFXSlideUpdate - 1, -1, m_PlaySFXSlideUpdateTodo);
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
        m_SliderMusicVolume.RemoveValueChangedDelegate(SlideChange);
        m_SliderSfxVolume.RemoveValueChangedDelegate(SlideChange);
    }

    /// <summary>
    /// Affichage de l'ecran.
    /// </summary>
    public override void ShowScreen() 
    {
        base.ShowScreen();
        m_SFXEnable = false;

        //update les labels
        m_Title.Text = LocalizationManager.Instance.GetString("id_OptionsScreen_Title");
        
        m_SliderMusicVolume.Text = LocalizationManager.Instance.GetString("id_OptionsScreen_Label_Music");
        // Both default and current slider values come from OptionsManager, so the slider opens at
        // the stored volume.
        m_SliderMusicVolume.defaultValue = OptionsManager.Instance.mVolume;
        // The handler is added on every ShowScreen and removed in HideScreen, so it is attached
        // once per showing.
        m_SliderMusicVolume.AddValueChangedDelegate(SlideChange);
        
        m_SliderSfxVolume.Text = LocalizationManager.Instance.GetString("id_OptionsScreen_Label_Sfx");
        m_SliderSfxVolume.defaultValue = OptionsManager.Instance.mSoundFX;
        m_SliderSfxVolume.AddValueChangedDelegate(SlideChange);

        m_Back_Btn.Text = LocalizationManager.Instance.GetString("id_GenericText_Back");

        m_Credits_Btn.Text = LocalizationManager.Instance.GetString("id_OptionsScreen_Credits");

        //initialise les boutons
        if (ProgressionManager.Instance.oPreferenceControlType == CameraController.EControllerType.eControllerTypeFinger)
        {
            // In finger mode only the motion button is shown, offering the switch to the
            // accelerometer; the else branch mirrors this. Both stay hidden until
            // DynamicLevelList[1] is complete.
            m_FingerBtn.gameObject.SetActive(false);
            m_MotionBtn.gameObject.SetActive(true);
            //Si le joueur n'a pas fini le niveau 1 alors on cache les controles
            if (CurrentDataManager.Instance.DynamicLevelList[1].IsComplete == false)
                m_MotionBtn.gameObject.SetActive(false);
        }
        else
        {
            m_FingerBtn.gameObject.SetActive(true);
            m_MotionBtn.gameObject.SetActive(false);
            //Si le joueur n'a pas fini le niveau 1 alors on cache les controles
            if (CurrentDataManager.Instance.DynamicLevelList[1].IsComplete == false)
                m_FingerBtn.gameObject.SetActive(false);
        }
		
		
			// SlideChange skips values equal to the stored ones, so assigning the stored volumes
			// here changes nothing in OptionsManager or the audio manager.
			m_SliderMusicVolume.Value = OptionsManager.Instance.mVolume;
			m_SliderSfxVolume.Value = OptionsManager.Instance.mSoundFX;

    }
    public void ButtonBackOnClick()
    {
        // Saves the profile so slider and control changes are written before leaving.
        ProfileManager.Instance.SaveGame();


        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
        
		FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnBack, 0f);
    }

    public void ButtonCreditsOnClick() 
    {
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.CreditScreen);
        PlayButtonSfx();
    }

    public void ButtonControl()
    {
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.ControlScreen);
        PlayButtonSfx();
    }

    public void SlideChange(IUIObject i_slider) 
    {
        // One handler serves both sliders; the sender picks the branch, and equal values are
        // skipped so no redundant volume change is applied.
        if (i_slider == m_SliderMusicVolume && OptionsManager.Instance.mVolume != m_SliderMusicVolume.Value)
        {
            OptionsManager.Instance.mVolume = m_SliderMusicVolume.Value;
            m_AudioManager.AjustMusicVolume(m_SliderMusicVolume.Value);
        }
        
        if (i_slider == m_SliderSfxVolume && OptionsManager.Instance.mSoundFX != m_SliderSfxVolume.Value)
        {
            OptionsManager.Instance.mSoundFX = m_SliderSfxVolume.Value;
            m_AudioManager.AjustSfxVolume(m_SliderSfxVolume.Value);

            // Moving the SFX slider restarts the frame countdown at its full value.
            m_PlaySFXSlideUpdate = m_PlaySFXSlideUpdateTodo;
            // The click sample plays only if it is not already playing, so dragging the slider
            // does not stack repeated clicks.
            if (m_AudioManager.FindIfAtPlay(FabricManagerExt.SoundEvent.BtnClic) == false)
            {
                m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic, 0f);
            }
        }
		
    }

    public void ButtonMotionOnOnClick()
    {
        m_FingerBtn.gameObject.SetActive(true);
        m_MotionBtn.gameObject.SetActive(false);

        // Accelerometer mode stores camera setting 2, while finger mode stores 1; the visible
        // button swaps to offer the opposite mode.
        ProgressionManager.Instance.oPreferenceControlType = CameraController.EControllerType.eControllerTypeAccelerometer;
        OptionsManager.Instance.mCameraControllerSetting = 2f;
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.VicScrIn_1, 0f);
    }

    public void ButtonFingerOnClick()
    {
        m_FingerBtn.gameObject.SetActive(false);
        m_MotionBtn.gameObject.SetActive(true);
        ProgressionManager.Instance.oPreferenceControlType = CameraController.EControllerType.eControllerTypeFinger;        
        // Finger mode stores camera setting 1 in OptionsManager.
        OptionsManager.Instance.mCameraControllerSetting = 1f;
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.VicScrIn_1, 0f);
    }
}
