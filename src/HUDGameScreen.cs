/*
 * Drives the in-game HUD: level title, score, three idol indicators, a countdown timer visual,
 * life display, queued bonus pop-ups and the finger/motion control toggle. A game session calls
 * init first, which builds the bonus queue, reads the level's idol thresholds and goal time, and
 * resets the timer and idol state. The game then calls updateScore, updateTimer, ActivateIdol,
 * AddBonusAnimation and the Lifes setter. Those calls change the shared m_IdolState array and
 * timer fields and play the matching animations. HideAll and ShowAll switch visibility by moving
 * the screen content between layers 31 and 8. Coroutines poll once per frame until an animation or
 * style sheet is done, then continue the chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fabric;
using DravatroExtensionMethods;

public class HUDGameScreen : AbstractScreen
{
    /// <summary>
    /// Values double as indices into m_IDOLSTATELIST, so their order must match the animation names
    /// there.
    /// </summary>
    public enum IDOL
    {
        COLLECTED = 0,
        DISABLED,
        AVAILABLE,
        LOCKED,
    }

    /// <summary>
    /// Values are passed as ints to m_Lifes.DoAnim, so their order must match that sprite's
    /// animation list.
    /// </summary>
    public enum LIFE
    {
        DEAD = 0,
        HITTED,
        NO_HIT,
        NEAR_DEATH,
    }

    /// <summary>
    /// Each value selects one pop-up animation in StartBonusAnimation.
    /// </summary>
    public enum BONUS
    {
        TRAP = 0,
        COLLECTABLE,
        TIME,
    }

    public UIButton m_PauseBtn;
    public UIButton m_HelpBtn;
    public GameObject m_HelpGlow;

    public PackedSprite m_TimerContainer;
    public GameObject m_TimerVisual;
    public MeshRenderer m_TimerVisualMesh;
    public GameObject m_TimerBurnFx;
    public GameObject m_TimerBurnParticule;
	
	/// <summary>
	/// Indexed by m_ColorIndex together with m_TimerMeshColor; the timer stays visible only while
	/// m_ColorIndex is below m_TimerMeshColor.Length.
	/// </summary>
	public Material[] m_TimerBurnPartuiculeMaterial = new Material[0];
	public Color[] m_TimerMeshColor = new Color[0];


    public GameObject m_TitleAnimation;
    public SpriteText m_TitleCounter;
    public SpriteText m_TitleLightFx;

    public PackedSprite m_TapToStart;
    public SpriteText m_TapToStartText;

    public PackedSprite m_ScoreContainer;
    public PackedSprite m_Lifes;
    public PackedSprite m_TimerIcon;

    public SpriteText m_ScoreSliderText;
    public GameObject m_ScoreTextParticule;

    /// <summary>
    /// m_IdolState, m_IdolDefaultPosition and m_IdolStyleSheetList are fixed at 3 entries and are
    /// indexed by the same loop, so this list must not hold more than 3 idols.
    /// </summary>
    public PackedSprite[] m_IdolList = new PackedSprite[3];

    public UIButton m_FingerBtn;
    public GameObject m_FingerGlow;
    public UIButton m_MotionBtn;
    public GameObject m_MotionGlow;

    public GameObject m_Vignet;

    public GameObject m_BonusAnimation;

    /// <summary>
    /// Set by the first HUDGameScreen to wake; later instances leave it unchanged.
    /// </summary>
    private static HUDGameScreen instance;

    /// <summary>
    /// FIFO queue of pending bonus pop-ups; created in init, so AddBonusAnimation needs init to
    /// have run.
    /// </summary>
    private List<BONUS> m_BonusAnimationList;

    private SpriteText m_TutorialSprite;
    private int m_TutorialType;
    private bool m_IsATutorial;
    private bool m_IsRotated;
    /// <summary>
    /// Once set by SetTutorialSwitchControl it is never cleared here, so later calls and ShowAll
    /// keep showing the control buttons.
    /// </summary>
    private bool m_HudControlDisplay;
    private int m_HelpType;

    /// <summary>
    /// Order follows the IDOL enum, so m_IDOLSTATELIST[(int)IDOL.DISABLED] is the disabled
    /// animation.
    /// </summary>
    private string[] m_IDOLSTATELIST = new string[] { "HUD_IdolState_Collected", "HUD_IdolState_Disabled", "HUD_IdolState_Available", "HUD_IdolState_Locked" };
    /// <summary>
    /// Indexed by m_ColorIndex after each goal-time expiry, so 1 is played after the first expiry
    /// and 2 after the second.
    /// </summary>
    private string[] m_TIMERICONSTATELIST = new string[] { "HUD_TimerStateGold", "HUD_TimerStateSilver", "HUD_TimerStateBronze" };

    /// <summary>
    /// Holds IDOL values as ints; init starts every entry at LOCKED.
    /// </summary>
    private int[] m_IdolState = new int[3]; // list of Locked/Disabled/Collected
    private Vector3[] m_IdolDefaultPosition = new Vector3[3];
    private StyleSheet[] m_IdolStyleSheetList = new StyleSheet[3];
    private CurrentDataManager.StaticIdolInfo m_StaticIdolInfo;
    private CurrentDataManager.DynamicIdolInfo m_DynamicIdolInfo;
    private int m_HighestScoreNeeded;

    /// <summary>
    /// Counts how many goal-time periods have expired; selects the timer colour, burn material and
    /// icon.
    /// </summary>
    private int m_ColorIndex;
    /// <summary>
    /// Index of the next idol to disable when a goal-time period expires, counting down from the
    /// last idol.
    /// </summary>
    private int m_LockLastIdol;

    // TIMER
    private float m_CurrentMilliSecond;
    private float m_CurrentSecond;
    private float m_CurrentMinute;
    /// <summary>
    /// Seconds, wrapped back by 60 each time it reaches a minute.
    /// </summary>
    private float m_CurrentTime;
    /// <summary>
    /// Milliseconds since the current goal period started; compared against m_GoalTime, which is
    /// also in milliseconds.
    /// </summary>
    private float m_AccumulatedTime;
    private float m_GoalTime;

    private Transform m_TimerTransform;
    private Vector3 m_TimerDefaultPosition;
    private Vector3 m_TimerPosition;
    private Quaternion m_TimerDefaultRotation;
    private Vector3 m_TimerRotation;

    // Idol positions
    private Vector3 m_IdolNewPosition;
    private Vector3 m_IdolIndicatorNewPosition;

    #region INSTANCE

    /// <summary>
    /// Drops the inspector references before the base screen teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        m_PauseBtn = null;
        m_HelpBtn = null;
        m_TimerContainer = null;
        m_TimerVisual = null;
        m_TimerVisualMesh = null;
        m_TimerBurnFx = null;
        m_ScoreContainer = null;
        m_Lifes = null;
        m_TapToStart = null;
        m_TapToStartText = null;

        base.OnDestroy();
    }

    public void Awake()
    {
        base.Awake();
        // Only the first HUD to wake becomes Instance, and Update's Escape handling always goes to
        // that one.
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Start()
    {
        base.Start();
    }

    #endregion

    public void Update()
    {
        // Escape, which Unity also reports for the Android back button, behaves like the pause
        // button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Instance.ButtonPauseOnClick();
        }
    }

    #region PUBLIC METHOD

    /// <summary>
    /// Must run before the score, timer and bonus methods, because it creates m_BonusAnimationList
    /// and reads the current level's idol and goal data. In a tutorial the timer and idols are
    /// hidden, and updateTimer does nothing.
    /// </summary>
    public void init(bool isATutorial, GameMaster.HELP_TYPE helpType)
    {
        m_IsATutorial = isATutorial;
        m_HelpBtn.gameObject.SetActive(!(helpType == GameMaster.HELP_TYPE.NONE));
        m_HelpType = (int)helpType;
        m_BonusAnimationList = new List<BONUS>();

        m_IsRotated = false;

        m_FingerBtn.gameObject.SetActive(false);
        m_MotionBtn.gameObject.SetActive(false);

        // The timer and its burn effect exist only in normal play; tutorials have no goal time.
        m_TimerContainer.gameObject.SetActive(!m_IsATutorial);
        m_TimerVisual.SetActive(!m_IsATutorial);
        SetTimerFx(!m_IsATutorial);

        m_ColorIndex = 0;
        m_ScoreSliderText.Text = "0 $";

        if (!m_IsATutorial)
        {
            // The first period uses colour and particle material 0; updateTimer moves to the next
            // index on each expiry.
            m_TimerVisualMesh.material.SetColor("_Color", m_TimerMeshColor[m_ColorIndex]);
            m_TimerBurnParticule.renderer.material = m_TimerBurnPartuiculeMaterial[m_ColorIndex];
        }

        m_TimerTransform = m_TimerVisual.transform;
        // The default position and world rotation are restored each time a goal period ends.
        // m_TimerPosition and m_TimerRotation start from the current local values, so updateTimer
        // only changes their z.
        m_TimerDefaultPosition = m_TimerTransform.localPosition;
        m_TimerDefaultRotation = m_TimerTransform.rotation;
        m_TimerPosition = new Vector3();
        m_TimerPosition = m_TimerTransform.localPosition;
        m_TimerRotation = new Vector3();
        m_TimerRotation = m_TimerTransform.localEulerAngles;

        m_StaticIdolInfo = CurrentDataManager.Instance.CurrentStaticLevelInfo.IdolInfo;
        m_DynamicIdolInfo = CurrentDataManager.Instance.CurrentDynamicLevelInfo.CurrentIdolInfo;

        m_HighestScoreNeeded = m_StaticIdolInfo.ValueNeededThirdIdol;

        int i, l_Length = m_IdolList.Length;
        for (i = 0; i < l_Length; ++i)
        {
            // All idols start LOCKED; updateScore promotes them to AVAILABLE, and updateTimer
            // demotes the last locked one to DISABLED.
            m_IdolState[i] = (int)IDOL.LOCKED;
            m_IdolStyleSheetList[i] = m_IdolList[i].gameObject.GetComponent<StyleSheet>();
        }

        m_AccumulatedTime = 0.0f;
        // Converted to milliseconds to match m_AccumulatedTime; for example, a GoalTime of 30
        // becomes 30000.
        m_GoalTime = CurrentDataManager.Instance.CurrentStaticLevelInfo.GoalTime * 1000.0f;
        m_CurrentMinute = 0.0f;

        // With 3 idols the first expiry targets idol 2, then idol 1, then idol 0.
        m_LockLastIdol = m_IdolList.Length - 1;

        for (i = 0; i < l_Length; ++i)
        {
            m_IdolList[i].gameObject.SetActive(!m_IsATutorial);
        }

        setTitleText();

        // Layer 8 is the visible layer that ShowAll also uses; HideAll parks content on 31.
        m_TitleAnimation.SetLayerRecursively(8);
        m_TitleAnimation.animation.Play("LevelTrackerIN");


        if (!m_IsATutorial)
        {
            // Idol HUD setup is deferred until every idol style sheet has finished displaying.
            StartCoroutine("WaitStyleSheet");
        }

        m_TapToStartText.Text = LocalizationManager.Instance.GetString("id_Hud_Label_Continue");
        m_TapToStartText.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Toggles the burn overlay renderer, particle emission and particle renderer together.
    /// </summary>
    public void SetTimerFx(bool activate)
    {
        m_TimerBurnFx.renderer.enabled = activate;

        m_TimerBurnParticule.particleEmitter.emit = activate;
        m_TimerBurnParticule.renderer.enabled = activate;
    }
    /// <summary>
    /// Shows the 1-based section and the level's position within its section. For example, with
    /// LastLevel 19, 10 levels per section and CurrentLevel 12, the text is 12 - 19 + 10 = 3. The
    /// same text goes to the counter and its light effect.
    /// </summary>
    public void setTitleText()
    {
        // section_-_niveau_#
        string l_TitleText = (CurrentDataManager.Instance.CurrentSection + 1).ToString() + "-" + (CurrentDataManager.Instance.CurrentLevel - CurrentDataManager.Instance.CurrentStaticSectionInfo.LastLevel + CurrentDataManager.m_MAX_LEVEL_BY_SECTION - 1 + 1).ToString();

        m_TitleCounter.Text = l_TitleText;
        m_TitleLightFx.Text = l_TitleText;
    }

    /// <summary>
    /// Polls once per frame and yields at least once even when all sheets are already complete,
    /// then calls SetHud.
    /// </summary>
    IEnumerator WaitStyleSheet()
    {
        int length = m_IdolList.Length;
        bool allDisplayComplete = false;
        while (!allDisplayComplete)
        {
            allDisplayComplete = true;
            for (int i = 0; i < length; i++)
            {
                allDisplayComplete &= m_IdolStyleSheetList[i].DisplayComplete;
            }
            yield return 0;
        }

        SetHud();
    }

    public void SetHud()
    {
    }

    public void SetTutorialSwitchControl(bool l_activity)
    {
        // Passing true once makes the buttons appear on every later call, even with false.
        if (l_activity || m_HudControlDisplay)            
        {
            m_HudControlDisplay = true;
            m_FingerBtn.gameObject.SetActive(true);
            m_MotionBtn.gameObject.SetActive(true);
			
			// The button for the current control type is disabled and the other is left clickable,
			// so the player can only switch away.
			if(ProgressionManager.Instance.oPreferenceControlType == CameraController.EControllerType.eControllerTypeFinger)
			{
				m_FingerBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        		m_MotionBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);	
			}
			else
			{
				m_FingerBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        		m_MotionBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
        }
    }

    public void SetTutorialActivity(bool l_tutoActivity)
    {
        // Hides the pause button while a tutorial step is active.
        m_PauseBtn.Hide(l_tutoActivity);
    }

    public void EndVignetActivate()
    {
        m_Vignet.SetLayerRecursively(8);
        m_Vignet.animation.Play("HUD_Vignet");
    }

    /// <summary>
    /// Enqueues a pop-up. It plays at once only when this is the sole entry and nothing is playing;
    /// otherwise a CheckBonusAnimation coroutine plays it later.
    /// </summary>
    public void AddBonusAnimation(BONUS i_BonusAnimationNeeded)
    {
        m_BonusAnimationList.Add(i_BonusAnimationNeeded);

        Debug.Log("AddBonusAnimation :: " + m_BonusAnimationList.Count);

        // Each call that finds a pop-up playing or queued starts its own waiting coroutine, and
        // each one plays one queued bonus.
        if (m_BonusAnimationList.Count == 1 && !m_BonusAnimation.animation.isPlaying)
        {
            StartBonusAnimation();
        }
        else
        {
            StartCoroutine("CheckBonusAnimation");
        }
    }

    public void StartBonusAnimation()
    {
        // Dequeues the oldest entry, which needs at least one queued bonus.
        BONUS l_Bonus = m_BonusAnimationList[0];
        m_BonusAnimationList.RemoveAt(0);

        // If HideAll parked the pop-up on layer 31, it is brought back to visible layer 8 before
        // playing.
        if (m_BonusAnimation.layer == 31)
        {
            m_BonusAnimation.SetLayerRecursively(8);
        }

        switch (l_Bonus)
        {
            case BONUS.TRAP:
                m_BonusAnimation.animation.Play("HUD_Bonus_TRAP");
                break;
				
			case BONUS.COLLECTABLE:
                m_BonusAnimation.animation.Play("HUD_Bonus_GEM");
                break;
				
			case BONUS.TIME:
                m_BonusAnimation.animation.Play("HUD_Bonus_TIME");
                break;
        }
		
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.Achievement, 0);
    }

    #region SCREEN_METHOD

    public override void HideScreen()
    {
        base.HideScreen();
    }

    public override void ShowScreen()
    {
        base.ShowScreen();
    }

    #endregion

    public void LockScoreGotoIdle()
    {
    }

    public void LevelTrackerGotoIdle()
    {
        m_TitleAnimation.animation.Play("LevelTrackerIDLE");
    }

    public void LevelTrackerGotoOut()
    {
        // Guards against replaying the out animation on repeated calls; init clears the flag.
        if (!m_IsRotated)
        {
            m_IsRotated = true;
            m_TitleAnimation.animation.Play("LevelTrackerOUT");
        }
    }

    public void ShowAll()
    {
        // Tutorial control buttons are restored with the same disabled/normal rule as
        // SetTutorialSwitchControl.
        if (m_IsATutorial)
        {
            if (m_HudControlDisplay)
            {
                m_FingerBtn.gameObject.SetActive(true);
                m_MotionBtn.gameObject.SetActive(true);
				if(ProgressionManager.Instance.oPreferenceControlType == CameraController.EControllerType.eControllerTypeFinger)
				{
					m_FingerBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
	        		m_MotionBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);	
				}
				else
				{
					m_FingerBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
	        		m_MotionBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				}
            }
        }

        mContent.gameObject.SetLayerRecursively(8);
    }

    public void HideAll()
    {
        // Moving everything to layer 31 hides the HUD without deactivating objects, so coroutines
        // and state keep running.
        mContent.gameObject.SetLayerRecursively(31);
    }


    /// <summary>
    /// Promotes each still-LOCKED idol whose threshold is reached and refreshes the score text.
    /// </summary>
    public void updateScore(int i_CurrentScore)
    {
        int i, l_Length = m_IdolList.Length;
        for (i = 0; i < l_Length; ++i)
        {
            // Only LOCKED idols qualify, so idols that are AVAILABLE, COLLECTED or disabled by the
            // timer never change here. For example, with thresholds 1000/2000/3000 and a score of
            // 2500, idols 0 and 1 become AVAILABLE.
            if (m_IdolState[i] != (int)IDOL.DISABLED &&
                m_IdolState[i] == (int)IDOL.LOCKED &&
                i_CurrentScore >= CurrentDataManager.Instance.CurrentStaticLevelInfo.IdolInfo.ValueNeededList[i])
            {
                m_IdolState[i] = (int)IDOL.AVAILABLE;
                m_IdolList[i].animation.Play(m_IDOLSTATELIST[m_IdolState[i]]);
            }
        }

        // Groups digits with the current culture's separator, so 1234567 becomes "1,234,567 $"
        // under an English culture.
        string l_Score = string.Format("{0:###,###,###,###,### $}", i_CurrentScore);

        // Stopping and replaying the animation and particles restarts the effect on every score
        // change, even mid-play.
        m_ScoreSliderText.animation.Stop("ScoreHUD");
        m_ScoreTextParticule.particleEmitter.emit = false;
        m_ScoreTextParticule.renderer.enabled = false;
        m_ScoreSliderText.Text = l_Score;
        m_ScoreSliderText.animation.Play("ScoreHUD");
        m_ScoreTextParticule.particleEmitter.emit = true;
        m_ScoreTextParticule.renderer.enabled = true;
    }

    /// <summary>
    /// If the AVAILABLE animation is still playing, collecting waits for it to end so the COLLECTED
    /// animation is not cut short. This sets COLLECTED without checking the idol's current state.
    /// </summary>
    public void ActivateIdol(int i_Index)
    {
        if (m_IdolList[i_Index].animation.IsPlaying(m_IDOLSTATELIST[(int)IDOL.AVAILABLE]))
        {
            // StartCoroutine by name accepts one argument, so the index and animation name travel
            // in one object.
            StartCoroutine("WaitForIdolsActivate", new ObjectIdolsIenumerator(i_Index, m_IDOLSTATELIST[(int)IDOL.AVAILABLE]));
        }
        else
        {
            m_IdolState[i_Index] = (int)IDOL.COLLECTED;
            m_IdolList[i_Index].animation.Play(m_IDOLSTATELIST[m_IdolState[i_Index]]);
        }
    }

    /// <summary>
    /// Advances the clock, moves and rotates the timer visual in proportion to the goal period, and
    /// handles each period's expiry.
    /// </summary>
    public void updateTimer(float i_IncrementTime)
    {
        if (!m_IsATutorial)
        {
            m_CurrentTime += i_IncrementTime;
            m_AccumulatedTime += i_IncrementTime * 1000.0f;
            // Splits whole and fractional seconds; for example, 59.7 + 0.5 = 60.2 gives 0.2 and
            // 60, which then wraps to second 0 and adds one minute.
            m_CurrentMilliSecond = m_CurrentTime % 1;
            m_CurrentSecond = m_CurrentTime - m_CurrentMilliSecond;

            if (m_CurrentSecond >= 60.0f)
            {
                m_CurrentTime -= 60.0f;
                m_CurrentSecond -= 60.0f;
                ++m_CurrentMinute;
            }

            if (m_TimerVisual)
            {
                // Linear over the period: halfway through the goal, z is 0.5 below default and the
                // rotation is -180 degrees; at the goal, -1 and -360.
                m_TimerPosition.z = m_TimerDefaultPosition.z - m_AccumulatedTime / m_GoalTime * 1.0f;
                m_TimerRotation.z = (m_AccumulatedTime / m_GoalTime) * -360.0f;

                m_TimerTransform.localPosition = m_TimerPosition;
                m_TimerTransform.localEulerAngles = m_TimerRotation;

                if (m_AccumulatedTime >= m_GoalTime)
                {
                    // The accumulator resets to zero rather than carrying the overshoot into the
                    // next period.
                    m_AccumulatedTime = 0.0f;

                    // m_ColorIndex < m_IdolList.Length keeps m_LockLastIdol (length - 1 -
                    // m_ColorIndex) from going below 0. Only a still-LOCKED idol is disabled; an
                    // AVAILABLE or COLLECTED one is kept.
                    if (m_ColorIndex < m_IdolList.Length && m_IdolState[m_LockLastIdol] == (int)IDOL.LOCKED && m_IdolState[m_LockLastIdol] != (int)IDOL.DISABLED)
                    {
						// Records on GameMaster that this idol's goal time was missed.
						GameMaster.Instance.bUnderGoalTime[m_LockLastIdol] = false;
						
						m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.IdolLocked, 0);
                        m_IdolState[m_LockLastIdol] = (int)IDOL.DISABLED;
                        m_IdolList[m_LockLastIdol].animation.Play(m_IDOLSTATELIST[m_IdolState[m_LockLastIdol]]);
                    }

                    // Both counters advance even when no idol was disabled, so each period always
                    // targets the next lower idol.
                    ++m_ColorIndex;
                    --m_LockLastIdol;
                    // After the last colour the timer is torn down, and its mesh reference is
                    // cleared so later expiries never reach the else branch.
                    if (m_ColorIndex >= m_TimerMeshColor.Length)
                    {
                        m_TimerVisual.SetActive(false);
                        SetTimerFx(false);
                        m_TimerVisualMesh = null;
                        m_TimerBurnFx.SetActive(false);
                    }
                    else
                    {
                        m_TimerIcon.animation.Play(m_TIMERICONSTATELIST[m_ColorIndex]);
                        // Resets the visual for the next period with the next colour, particle
                        // material and icon.
                        m_TimerTransform.localPosition = m_TimerDefaultPosition;
                        m_TimerTransform.rotation = m_TimerDefaultRotation;
                        m_TimerVisualMesh.material.SetColor("_Color", m_TimerMeshColor[m_ColorIndex]);
                        m_TimerBurnParticule.renderer.material = m_TimerBurnPartuiculeMaterial[m_ColorIndex];
                    }
                }
            }
        }
    }

    public void ButtonPauseOnClick()
    {
        // Multi-touch presses are ignored.
        if (Input.touchCount < 2)
        {
			Debug.Log("GameMaster.Instance.LevelFinish : " + GameMaster.Instance.LevelFinish);

			if (!GameMaster.Instance.LevelFinish)
			{
				m_PauseBtn.SetState(0);
				// The HUD hides even when the popup is refused because a tutorial or another popup
				// is active.
				HideAll();
				if (!DynamicTutorialManager.Instance.tutorialActive() && !PopupManager.Instance.popupOpen)
				{
					PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.PausePopup);
					// A time scale of 0 freezes scaled game time while the pause popup is open.
					Time.timeScale = 0;
					PlayButtonSfx();
				}
			}
        }
    }

    public void ButtonHelpOnClick()
    {
        if (Input.touchCount < 2)
        {
			Debug.Log("GameMaster.Instance.LevelFinish : " + GameMaster.Instance.LevelFinish);

			if (!GameMaster.Instance.LevelFinish)
			{
				m_HelpBtn.SetState(0);
				HideAll();
				m_HelpGlow.gameObject.SetActive(false);
				
				// Static fields on HelpPopup are set before the popup opens, so it can read them
				// when shown.
				HelpPopup.m_IsForced = true;
				HelpPopup.m_HelpType = m_HelpType;
	
				if (!DynamicTutorialManager.Instance.tutorialActive() && !PopupManager.Instance.popupOpen)
				{
					PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.HelpPopup);
					Time.timeScale = 0;
					PlayButtonSfx();
				}
			}
        }
    }

    public void ButtonMotionOnOnClick()
    {
        // Ignored during multi-touch or while the camera is flipping. The preference and options
        // setting are both updated so the choice persists past this screen.
        if (Input.touchCount < 2 && !CameraController.Instance.IsFlipping)
        {
            m_FingerBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            m_MotionBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            if (CameraController.Instance) { CameraController.Instance.changeCameraControl(CameraController.EControllerType.eControllerTypeAccelerometer); }
            ProgressionManager.Instance.oPreferenceControlType = CameraController.EControllerType.eControllerTypeAccelerometer;
            OptionsManager.Instance.mCameraControllerSetting = (float)CameraController.EControllerType.eControllerTypeAccelerometer;
			m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.Flip, 0);
        }
    }

    public void ButtonFingerOnClick()
    {
        if (Input.touchCount < 2 && !CameraController.Instance.IsFlipping)
        {

            m_FingerBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            m_MotionBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            if (CameraController.Instance) { CameraController.Instance.changeCameraControl(CameraController.EControllerType.eControllerTypeFinger); }
            ProgressionManager.Instance.oPreferenceControlType = CameraController.EControllerType.eControllerTypeFinger;
            OptionsManager.Instance.mCameraControllerSetting = (float)CameraController.EControllerType.eControllerTypeFinger;
			m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.Flip, 0);
        }
    }

    #endregion

    public static HUDGameScreen Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// The incoming value is shifted by one before the switch. So -1 means dead, 0 near death, 1
    /// hit and 2 untouched; any other value changes nothing.
    /// </summary>
    public int Lifes
    {
        set
        {
            ++value;
            switch (value)
            {
                case 0: // deceased
                    m_Lifes.DoAnim((int)LIFE.DEAD);
                    m_Lifes.animation.Play("LifeHit_03");
                    PlayHeartBeatSfx(false);
                    break;
                    
                case 1: // near death
                    m_Lifes.DoAnim((int)LIFE.NEAR_DEATH);
                    m_Lifes.animation.Play("LifeHit_02");
                    // Near death schedules the LifeDanger animation after a frame delay and starts
                    // the heartbeat sound; any other state stops it.
                    StartCoroutine("WaitForLifesAction", new ObjectLifesIenumerator(20.0f, LifeDanger));
                    PlayHeartBeatSfx(true);
                    break;
                    
                case 2: // hitted
                    m_Lifes.DoAnim((int)LIFE.HITTED);
                    m_Lifes.animation.Play("LifeHit_01");
                    PlayHeartBeatSfx(false);
                    break;
                    
                case 3: // untouchable
                    m_Lifes.DoAnim((int)LIFE.NO_HIT);
                    PlayHeartBeatSfx(false);
                    break;
            }
        }
    }

    void LifeDanger()
    {
        m_Lifes.animation.Play("LifeDanger");
    }

    /// <summary>
    /// Carries the two coroutine arguments, because StartCoroutine by name passes only one object.
    /// </summary>
    class ObjectLifesIenumerator
    {
        public float m_WaitingTime;
        public Callback m_Callback;

        public ObjectLifesIenumerator(float i_WaitingTime, Callback i_Callback)
        {
            m_WaitingTime = i_WaitingTime;
            m_Callback = i_Callback;
        }
    }

    class ObjectIdolsIenumerator
    {
        public string m_StateChecking;
        public int m_Index;

        public ObjectIdolsIenumerator(int i_Index, string i_StateChecking)
        {
            m_StateChecking = i_StateChecking;
            m_Index = i_Index;
        }
    }

    IEnumerator WaitForLifesAction(ObjectLifesIenumerator i_ObjectIenumerator)
    {
        // Counts frames, not seconds: the post-decrement checks 20, 19 … 0, so a waiting time of
        // 20 yields 21 frames before the callback.
        while (i_ObjectIenumerator.m_WaitingTime-- >= 0.0f)
        {
            yield return 0;
        }

        if (i_ObjectIenumerator.m_Callback != null)
        {
            i_ObjectIenumerator.m_Callback();
        }
    }

    IEnumerator WaitForIdolsActivate(ObjectIdolsIenumerator i_ObjectIenumerator)
    {
        // Re-enters ActivateIdol once the given animation stops, which then marks the idol
        // COLLECTED.
        while (m_IdolList[i_ObjectIenumerator.m_Index].animation.IsPlaying(i_ObjectIenumerator.m_StateChecking))
        {
            yield return 0;
        }

        ActivateIdol(i_ObjectIenumerator.m_Index);
    }

    IEnumerator CheckBonusAnimation()
    {
        // Each waiting coroutine dequeues one bonus when the pop-up animation is no longer
        // playing.
        while(m_BonusAnimation.animation.isPlaying)
        {
            yield return 0;
        }

        StartBonusAnimation();
    }

    public bool ControlIsEnabledAllButton
    {
        set
        {
            // Only the pause button is affected by this setter.
            m_PauseBtn.controlIsEnabled = value;
        }
    }

    public bool SetTapToStart
    {
        set
        {
            m_TapToStart.gameObject.SetActive(value);
        }
    }

    public bool CameraEnable
    {
        set
        {
            mCamera.enabled = value;
        }
    }
    
	public void PlayHeartBeatSfx(bool i_Activated)
	{
		// Heartbeat sound is only started or stopped when the Fabric EventManager exists.
		if (EventManager.Instance != null)
		{
			if (i_Activated)
			{
				m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.HeartBeat, 0);
			}
			else
			{
				m_AudioManager.StopSFX_2D(FabricManagerExt.SoundEvent.HeartBeat);
			}
		}
	}
}
