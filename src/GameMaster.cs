/*
 * Runs one level as a Unity singleton: Start loads the level's goals, Update runs the level clock
 * while the camera has started rotating and no popup is open, and validateScore adds up
 * collectable and trap points. Idols registered through RegisterAsIdol get their score thresholds
 * and are checked for reveal as the score and elapsed time change. EndLevel sends achievement
 * notices, plays the win stinger and starts the player's win animation. Update then calls
 * LoadNextLevel one second after that animation time. LoadNextLevel either chains to the next
 * tutorial scene or saves best time and idols and opens the victory screen. TNT and base-object
 * death messages are counted in a 0.75 second window for a chain-explosion achievement, and
 * GetKiller and CheckCrush answer collision questions for other objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Fabric;

public class GameMaster : MonoBehaviour
{
    /// <summary>
    /// Start loads this from level data; once m_CurrentDestructTrap reaches it, the trap multiplier
    /// doubles.
    /// </summary>
    private int m_DestructibleTrap = 0; // Used to get Traps destructions
    /// <summary>
    /// Gem goal compared against m_CurrentGemCount and set through TotalGemCount; with a value of
    /// 0, the first CollectGem call or LoadNextLevel already grants the doubled collectable
    /// multiplier.
    /// </summary>
    private int m_TotalGemCount = 0;
    private int m_CurrentGemCount;
    /// <summary>
    /// Set by IdolCollected for this run only; LoadNextLevel turns them into saved flags.
    /// </summary>
    private bool m_Idol1Unlock = false;
    private bool m_Idol2Unlock = false;
    private bool m_Idol3Unlock = false;
    /// <summary>
    /// Inspector defaults; Start replaces all three with the level's values.
    /// </summary>
    public int m_Idol1UnlockScore = 10000;
    public int m_Idol2UnlockScore = 20000;
    public int m_Idol3UnlockScore = 30000;
    private float m_InstantTimer;
    /// <summary>
    /// Seconds added from Time.deltaTime only while the clock runs; compared with m_GoldTimer for
    /// bonuses and idol visibility.
    /// </summary>
    private float m_CurrentTimer;
    /// <summary>
    /// Goal time in seconds; Start replaces it with the level's GoalTime, so 60 only holds until
    /// then.
    /// </summary>
    private float m_GoldTimer = 60;
    public int m_CurrentlyCollectedIdol = 0;
    /// <summary>
    /// Incremented both by TrapRemove and by each Traps score in validateScore.
    /// </summary>
    private int m_CurrentDestructTrap;
    /// <summary>
    /// objectIDs maps an object ID to a row and column of objectPriorities; here each ID equals its
    /// own index.
    /// </summary>
    int[] objectIDs;
    int[,] objectPriorities;
    public float m_MaxZoomLevel = 11.0f;

    /// <summary>
    /// Largest angle in degrees between straight up and the victim-to-crusher direction that
    /// CheckCrush still treats as from above.
    /// </summary>
    public float crushAngle = 45;
    /// <summary>
    /// Length of the ray CheckCrush casts from the victim away from the crusher.
    /// </summary>
    public float checkCrushRayLenght = 1.1f;

    public int garbageCollectionFrameFreq = 30;

    PlayerInfo playerInfo;
    bool bPlayerSpawn = false;
    bool bPickaxe = false;

    List<CollectableIdol> m_IdolList = new List<CollectableIdol>();

    Transform playerTr;

    GameObject oFXScore;

    int mTotalScore = 0;
    int mCollectableScore = 0;
    int mCollectableMultiplier = 1;
    int mTrapsScore = 0;
    int mTrapsMultiplier = 1;
    int mTimerScore = 0;
    int mTimerMultiplier = 1;

    /// <summary>
    /// Bit mask with only the "collision" layer set, built in Start for the CheckCrush raycast.
    /// </summary>
    int layerEnv;

    bool gameOver = false;
    bool bStartFade = false;
    /// <summary>
    /// Time.time at which the win animation ends; -1 until EndLevel sets it.
    /// </summary>
    float timeToLoadNextLevel = -1;
    /// <summary>
    /// Cleared by StopChrono and EndLevel; Update adds no time once false.
    /// </summary>
    bool TimerActive = true;

    public HELP_TYPE m_HelpType = HELP_TYPE.NONE;

    [HideInInspector]
    public bool[] bUnderGoalTime = new bool[3];
    /// <summary>
    /// Update sets this false once m_CurrentTimer reaches m_GoldTimer.
    /// </summary>
    bool bUnderGoldTimeNow = true;

    /// <summary>
    /// Objects whose highlight Update toggles and whose SFX EndLevel stops; filled through
    /// BaseInteractiveList.
    /// </summary>
    List<InteractiveObjectBase> oBaseInteractiveList = new List<InteractiveObjectBase>();

    bool bTutoInit = false;
    public TutorialType mTutorialLevel = TutorialType.Tuto_None;
    /// <summary>
    /// Reset to 0 in Awake; any positive value at EndLevel grants the THIEFALIVE achievement.
    /// </summary>
    public int m_UnlockAchievementBeKind = 0;
	
	/// <summary>
	/// True while a CheckIOExplosion coroutine is waiting, so only one window runs at a time and
	/// base-object deaths count only then.
	/// </summary>
	private bool m_IsCheckIOExplosionStarted = false;
	/// <summary>
	/// Deaths counted in the current explosion window; cleared when the window closes.
	/// </summary>
	private	int m_IOTntExploded = 0;
	
    /// <summary>
    /// Help screen choice passed to HUDGameScreen.init in Start.
    /// </summary>
    public enum HELP_TYPE
    {
        NONE = -1, // default Value
        HUD = 0,
        RELICS = 1,
        GOLDEN_IDOLS = 2,
        GOLDEN_PICKAXES = 3,
        ROTATION = 4,
        FLIP = 5,
        MORE_CONTROLS = 6,
        FIRE_TRAPS_TNT = 7,
        THIEVES = 8,
        TRAPS = 9,
        MORE_TRAPS = 10,
        SNOWBALLS = 11,
        MECHANICAL_PITS = 12,
        DEADLY_INVENTIONS = 13,
        CONTROL_CHOICES = 14
    }

    /// <summary>
    /// Picks the tutorial shown at spawn, the HUD init mode and the scene LoadNextLevel chains to;
    /// Tuto_None marks a normal level.
    /// </summary>
    public enum TutorialType
    {
        Tuto_Rotating = 0,
        Tuto_Flipping = 1,
        Tuto_Camera = 2,
        Tuto_FireTraps = 3,
        Tuto_Theives = 4,
        Tuto_Boulder = 5,
        Tuto_Crushing = 6,
        Tuto_TNT = 7,
        Tuto_SpikedBoulder = 8,
        Tuto_Snowball = 9,
        Tuto_SideGates = 10,
        Tuto_Gears = 11,
        Tuto_RotatingRoom = 12,
        Tuto_None = 13
    }

    public int TotalGemCount
    {
        get { return m_TotalGemCount; }
        set { m_TotalGemCount = value; }
    }

    public float CurrentTimer
    {
        get { return m_CurrentTimer; }
    }
    public bool PlayerSpawn
    {
        get { return bPlayerSpawn; }
        set { bPlayerSpawn = value; }
    }
    public bool Pickaxe
    {
        get { return bPickaxe; }
        set { bPickaxe = value; }
    }
    public bool UnderGoldTime
    {
        get { return bUnderGoldTimeNow; }
        set { bUnderGoldTimeNow = value; }
    }
	
	private bool	bBladesSFXPlaying = false;
	
	public bool BladesSFXPlaying
	{
		get { return bBladesSFXPlaying; }
		
		set { bBladesSFXPlaying = value; }
	}
	
	public DieType	mDieReason;
	
	public DieType DieReason
	{
		get { return mDieReason; }
		
		set { mDieReason = value; }
	}
	
    /// <summary>
    /// Set in Awake, so it is null until this component wakes; with several GameMasters, the last
    /// one to wake is kept.
    /// </summary>
    static GameMaster instance;
    public static GameMaster Instance
    {
        get { return instance; }
    }
    public int TotalScore
    {
        get { return mTotalScore; }
    }
    public List<InteractiveObjectBase> BaseInteractiveList
    {
        get { return oBaseInteractiveList; }

        set { oBaseInteractiveList = value; }
    }

    private bool bFirstInputReceive = false;

    /// <summary>
    /// Registers the singleton and both death listeners; the listeners stay subscribed until
    /// EndLevel removes them.
    /// </summary>
    void Awake()
    {
        instance = this;
        // Score popup prefab that validateScore instantiates for every nonzero score.
        oFXScore = Resources.Load("FX/FX_Points") as GameObject;

        Messenger.AddListener("IOTnt_Die", CheckIOTntDie);
		Messenger.AddListener("IOBase_Die", CheckIOBaseDie);
		m_UnlockAchievementBeKind = 0;
    }

    // Use this for initialization
    void Start()
    {

        // Forces landscape-left, and the lines below disable every autorotation so the view stays
        // fixed.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        PopupManager.Instance.popupOpen = false;

        objectIDs = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        // Rows are indexed by the first object passed to GetKiller and columns by the second; the
        // table is not symmetric, so argument order matters.
        objectPriorities = new int[,]{
        { -1, 1, 2, -1, 4, -1, 6, 7, -1, -1, 10, -1},
        { 1, -1, -1, 3, -1, 5, 6, -1, -1, -1, 10, -1 },
        { 2, -1, -1, 2, -1, -1, -1, -1, -1, -1, 2, -1 },
        { -1, 3, 2, -1, -1, -1, 6, -1, -1, -1, -1, -1 },
        { 4, -1, -1, -1, -1, 4, -1, -1, -1, -1, -1, -1 },
        { -1, 5, -1, -1, 4, -1, 6, -1, -1, -1, -1, -1 },
        { 6, 6, -1, 6, 6, 6, -1, -1, -1, 6, -1, -1 },
        { 7, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 , -1, -1},
        { -1, -1, -1, 3, -1, -1, 6, -1, -1, -1, -1, -1 },
        { 10, 10, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
        };
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;

        // Physics.Raycast takes a bit mask, not a layer index, hence the shift.
        layerEnv = 1 << LayerMask.NameToLayer("collision");

        // Every idol starts eligible for the goal-time check in validateScore.
        bUnderGoalTime[0] = true;
        bUnderGoalTime[1] = true;
        bUnderGoalTime[2] = true;

        // Reference data loading
        m_Idol1UnlockScore = CurrentDataManager.Instance.CurrentStaticLevelInfo.IdolInfo.ValueNeededFirstIdol;
        m_Idol2UnlockScore = CurrentDataManager.Instance.CurrentStaticLevelInfo.IdolInfo.ValueNeededSecondIdol;
        m_Idol3UnlockScore = CurrentDataManager.Instance.CurrentStaticLevelInfo.IdolInfo.ValueNeededThirdIdol;
        m_GoldTimer = CurrentDataManager.Instance.CurrentStaticLevelInfo.GoalTime;
        m_DestructibleTrap = CurrentDataManager.Instance.CurrentStaticLevelInfo.DestructibleTrap;
        
		
		// Rotating and flipping tutorials init the HUD with true; other tutorials and normal
		// levels pass false.
		if (mTutorialLevel != TutorialType.Tuto_None)
        {
			if (mTutorialLevel == TutorialType.Tuto_Rotating || mTutorialLevel == TutorialType.Tuto_Flipping)
				HUDGameScreen.Instance.init(true, m_HelpType);
			else
            	HUDGameScreen.Instance.init(false, m_HelpType);
        }
        else
        {
            HUDGameScreen.Instance.init(false,m_HelpType);
        }

        if (bShowControlBtn)
        {
            HUDGameScreen.Instance.SetTutorialSwitchControl(true);
        }

        m_AudioManager = FabricManagerExt.Instance;
		
		m_AudioManager.MuteGameSfx(false);		
		
		m_AudioManager.AjustMusicVolume( OptionsManager.Instance.mVolume );
		
		m_AudioManager.AjustSfxVolume( OptionsManager.Instance.mSoundFX );
			
		// Started by name so PlayGameMusic can stop it by the same name.
		if ( FabricManager.Instance != null )
			StartCoroutine( "PlayIntroMusic" );
		
		m_IsCheckIOExplosionStarted = false;
		m_IOTntExploded = 0;
    }

    /// <summary>
    /// Latch so PlayGameMusic starts the game track only once, although Update calls it every
    /// running frame.
    /// </summary>
    private bool m_MusicGameAtPlay = false;

    // Update is called once per frame
    void Update()
    {
        // Runs once, on the first frame after the player spawns: it shows the tutorial for
        // mTutorialLevel and, if mGlowFeatures is nonzero, starts highlighting every registered
        // interactive object.
        if (!bTutoInit && PlayerSpawn)
        {
            bTutoInit = true;
            if(DynamicTutorialManager.Instance) DynamicTutorialManager.Instance.ShowTutorial(mTutorialLevel);
            if (mGlowFeatures != 0)
            {
                for (int i = 0; i < oBaseInteractiveList.Count; ++i)
                {
                    oBaseInteractiveList[i].StartHighlight(mGlowFeatures);
                }
            }
        }

        // Stops all highlights the first frame the camera has started rotating with no popup open;
        // bFirstInputReceive keeps this from repeating.
        if (mGlowFeatures != 0 && !bFirstInputReceive && CameraController.Instance.RotateFromStart && !PopupManager.Instance.popupOpen)
        {
            bFirstInputReceive = true;
            for (int i = 0; i < oBaseInteractiveList.Count; ++i )
                oBaseInteractiveList[i].StopHighlight();
        }
        // Loads one second after the time set in EndLevel; EndLevel at Time.time 30 with
        // PlayWinAnim returning 2 loads at 33 or later. bStartFade makes the load happen once.
        if(gameOver && timeToLoadNextLevel + 1 <= Time.time && !bStartFade)
        {
            bStartFade = true;
            LoadNextLevel();
        }

        // The clock runs only while no popup is open, the camera has started rotating and the
        // level is not stopped, so time spent in popups is not counted.
        if (!PopupManager.Instance.popupOpen && CameraController.Instance.RotateFromStart && TimerActive)
        {
            HUDGameScreen.Instance.LevelTrackerGotoOut();
            m_InstantTimer = Time.deltaTime;
            m_CurrentTimer += m_InstantTimer;
            HUDGameScreen.Instance.updateTimer(m_InstantTimer);
            // Nothing in this class sets the flag back to true once the goal time has passed.
            if (m_CurrentTimer >= m_GoldTimer) bUnderGoldTimeNow = false;

            // The enclosing condition already guarantees this, so game music starts on the first
            // running frame.
            if(CameraController.Instance.RotateFromStart)
            {
            	PlayGameMusic();
            }
        }
    }

    /// <summary>
    /// The first TNT death opens a 0.75 second window through CheckIOExplosion. Later deaths inside
    /// that window add to the same count instead of starting another window.
    /// </summary>
    public void CheckIOTntDie()
    {
		CancelInvoke("ResetIOTntExploded");
		
      	m_IOTntExploded++;
		
		if ( !m_IsCheckIOExplosionStarted )
		{
			m_IsCheckIOExplosionStarted = true;
			StartCoroutine("CheckIOExplosion");
		}
    }

	/// <summary>
	/// Base-object deaths count only while a TNT window is open, so a chain needs at least one TNT
	/// death first.
	/// </summary>
	public void CheckIOBaseDie()
	{
		if ( m_IsCheckIOExplosionStarted )
		{
			m_IOTntExploded++;
		}
	}
	
    /// <summary>
    /// After the window, five or more deaths grant one BOMBED achievement step. For example, two
    /// TNT and three base deaths inside 0.75 seconds reach 5. Either way, the count and flag reset
    /// for the next chain.
    /// </summary>
    IEnumerator CheckIOExplosion()
    {
        yield return new WaitForSeconds(0.75f);
		
		Debug.Log("Exploded by TNT: " + m_IOTntExploded);
        
		if ( m_IOTntExploded >= 5 )
		{
            QuantityBasedStruct l_Boom = new QuantityBasedStruct(AchievementConfig.ITEM.BOMBED, 1);
            AchievementManager.Instance.Notify(AchievementConfig.TYPE.QUANTITY_BASED, l_Boom);
		}
		
		m_IsCheckIOExplosionStarted = false;
		
		m_IOTntExploded = 0;
    }

    public void StopChrono()
    {
        TimerActive = false;

    }

    /// <summary>
    /// Counts a destroyed trap without adding any score.
    /// </summary>
    public void TrapRemove()
    {
        m_CurrentDestructTrap++;
    }

    /// <summary>
    /// Ids 0 to 2 set the matching unlock flag; any other id still lights the HUD slot and raises
    /// m_CurrentlyCollectedIdol.
    /// </summary>
    public void IdolCollected(int l_Id)
    {
        HUDGameScreen.Instance.ActivateIdol(l_Id);
        m_CurrentlyCollectedIdol++;
        switch (l_Id)
        {
            case 0:
                m_Idol1Unlock = true;
                break;
            case 1:
                m_Idol2Unlock = true;
                break;
            case 2:
                m_Idol3Unlock = true;
                break;
        }
    }

    private void LoadNextLevel()
    {
        // Tutorial level chain
        switch (mTutorialLevel)
        {
            // The first two tutorials jump straight to the next tutorial scene and return, so no
            // score, best time, idols or completion are saved for them.
            case TutorialType.Tuto_Rotating:
                ApplicationManager.Instance.LoadLevel("Aztec_TutorialLevel_02", 1.5f);
                return;
            case TutorialType.Tuto_Flipping:
                ApplicationManager.Instance.LoadLevel("Aztec_TutorialLevel_03", 1.5f);
                return;
            // The camera tutorial sends its achievements, then falls through to the normal scoring
            // path.
            case TutorialType.Tuto_Camera:
                QuantityBasedStruct l_ManyDie = new QuantityBasedStruct(AchievementConfig.ITEM.MANY_DIE, 1);
                AchievementManager.Instance.Notify(AchievementConfig.TYPE.QUANTITY_BASED, l_ManyDie);
                QuantityBasedStruct l_ManyTuto = new QuantityBasedStruct(AchievementConfig.ITEM.TUTO, 1);
                AchievementManager.Instance.Notify(AchievementConfig.TYPE.QUANTITY_BASED, l_ManyTuto);
                break;
        }
        // classic level load

        //Compute Timer Score
        mTimerScore = (int)(m_GoldTimer * 2 - m_CurrentTimer) * 1000;

        // Finishing at or under the goal time doubles the timer multiplier.
        if (m_CurrentTimer <= m_GoldTimer)
            mTimerMultiplier = 2;

        // Both multipliers may already be 2 from validateScore and CollectGem; these checks apply
        // the same tests at level end.
        if (m_CurrentDestructTrap >= m_DestructibleTrap)
            mTrapsMultiplier = 2;

        if (m_CurrentGemCount >= m_TotalGemCount)
            mCollectableMultiplier = 2;

        // Update Saved Current Dynamic Level
        if (m_CurrentTimer < CurrentDataManager.Instance.CurrentDynamicLevelInfo.BestTime)
        {
            CurrentDataManager.Instance.CurrentDynamicLevelInfo.BestTime = m_CurrentTimer;
        }

        int l_TotalNewIdol = 0;

		// Snapshot of the saved idol state, read before this run's flags are written below, then
		// handed to tempScoreScore.
		bool[] l_IdolsFound = new bool[3];

		l_IdolsFound[0] = CurrentDataManager.Instance.CurrentDynamicLevelInfo.CurrentIdolInfo.IdolFoundedList[0];
		l_IdolsFound[1] = CurrentDataManager.Instance.CurrentDynamicLevelInfo.CurrentIdolInfo.IdolFoundedList[1];
		l_IdolsFound[2] = CurrentDataManager.Instance.CurrentDynamicLevelInfo.CurrentIdolInfo.IdolFoundedList[2];
		
        // An idol counts as new only if it was unlocked this run and not already saved, so
        // replaying a level does not count it twice.
        if (m_Idol1Unlock && !CurrentDataManager.Instance.CurrentDynamicLevelInfo.CurrentIdolInfo.IsFirstIdolFounded)
        {
            if (m_Idol1Unlock)
            {
                l_TotalNewIdol++;
            }
            CurrentDataManager.Instance.CurrentDynamicLevelInfo.CurrentIdolInfo.IsFirstIdolFounded = true;
        }
        if (m_Idol2Unlock && !CurrentDataManager.Instance.CurrentDynamicLevelInfo.CurrentIdolInfo.IsSecondIdolFounded)
        {
            if (m_Idol2Unlock)
            {
                l_TotalNewIdol++;
            }
            CurrentDataManager.Instance.CurrentDynamicLevelInfo.CurrentIdolInfo.IsSecondIdolFounded = true;
        }
        if (m_Idol3Unlock && !CurrentDataManager.Instance.CurrentDynamicLevelInfo.CurrentIdolInfo.IsThirdIdolFounded)
        {
            if (m_Idol3Unlock)
            {
                l_TotalNewIdol++;
            }
            CurrentDataManager.Instance.CurrentDynamicLevelInfo.CurrentIdolInfo.IsThirdIdolFounded = true;
        }
        // Running total across levels; the achievement is notified with the whole total, not the
        // increment.
        CurrentDataManager.Instance.TotalNumberOfIdol += l_TotalNewIdol;

        QuantityBasedStruct l_NumberOfIdolStruct = new QuantityBasedStruct(AchievementConfig.ITEM.IDOL_PICK, CurrentDataManager.Instance.TotalNumberOfIdol);
        AchievementManager.Instance.Notify(AchievementConfig.TYPE.QUANTITY_BASED, l_NumberOfIdolStruct);

        CurrentDataManager.Instance.CurrentDynamicLevelInfo.IsComplete = true;

        Debug.Log("mTrapsScore : " + mTrapsScore + " / mTrapsMultiplier : " + mTrapsMultiplier + " / mCollectableScore : " + mCollectableScore + " / mCollectableMultiplier : " + mCollectableMultiplier + " / mTimerScore : " + mTimerScore + " / mTimerMultiplier : " + mTimerMultiplier);

		CurrentDataManager.Instance.tempScoreScore(mTrapsScore, mTrapsMultiplier, mCollectableScore, mCollectableMultiplier, mTimerScore, mTimerMultiplier, l_IdolsFound, m_CurrentlyCollectedIdol);
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.VictoryScreen);
    }

    /// <summary>
    /// Looks up both IDs and returns the entry at the first one's row and the second one's column.
    /// It returns -1 if either ID is unknown, as in GetKiller(3, 12), and table entries can also be
    /// -1. Start must have run, since it builds both arrays.
    /// </summary>
    public int GetKiller(int objectID1, int objectID2)
    {
        int index1 = GetIndexFromID(objectID1);
        int index2 = GetIndexFromID(objectID2);
        if (index1 == -1 || index2 == -1)
        {
            Debug.Log("GetKiller has an invalid objectID: " + objectID1 + " or " + objectID2 + ".");
            return -1;
        }

        return objectPriorities[index1, index2] ;
    }

    /// <summary>
    /// Linear search over objectIDs; returns -1 when the ID is absent.
    /// </summary>
    private int GetIndexFromID(int id)
    {
        for (int i = 0; i < objectIDs.Length; ++i)
        {
            if (objectIDs[i] == id)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Thresholds come from fields that Start fills from level data, so an idol registered before
    /// Start runs gets the inspector defaults. An index outside 0 to 2 keeps its own PointNeeded.
    /// </summary>
    public void RegisterAsIdol(CollectableIdol l_Idol)
    {
        m_IdolList.Add(l_Idol);

        switch (l_Idol.m_IdolIndex)
        {
            case 0:
                l_Idol.PointNeeded = m_Idol1UnlockScore;                       
                break;
            case 1:
                l_Idol.PointNeeded = m_Idol2UnlockScore;                       
                break;
            case 2:
                l_Idol.PointNeeded = m_Idol3UnlockScore;                       
                break;
        }
    }

    /// <summary>
    /// Does nothing when l_addedScore is 0. Otherwise it spawns the score popup at pos and lets
    /// each idol check whether l_score reveals it. It then adds l_addedScore to the total for
    /// i_ScoreType and refreshes the HUD.
    /// </summary>
    public void validateScore(int l_score, int l_addedScore, Vector3 pos, ScoreType i_ScoreType)
    {
        if (l_addedScore != 0)
        {
            GameObject l_FxScore = Instantiate(oFXScore) as GameObject;
            l_FxScore.transform.position = (pos);

            FX_Score l_scoreScript = l_FxScore.GetComponent<FX_Score>();
            int i = 0;
            foreach (CollectableIdol l_idol in m_IdolList)
            {
                // Idol 0 stays revealable up to three times the goal time, idol 1 up to twice and
                // the others up to the goal time; with a 60 second goal, that is 180, 120 and 60
                // seconds.
                if (l_idol.m_IdolIndex == 0)
                {
                    if (m_CurrentTimer <= m_GoldTimer * 3)
                    {
                        l_idol.checkShowIdol(l_score, true);
                    }
                }
                else if (l_idol.m_IdolIndex == 1)
                {
                    if (m_CurrentTimer <= m_GoldTimer * 2)
                    {
                        l_idol.checkShowIdol(l_score, true);
                    }
                }
                else
                {
                    if (m_CurrentTimer <= m_GoldTimer)
                    {
                        l_idol.checkShowIdol(l_score, true);
                    }
                }

                // i follows list order, so the n-th registered idol reads bUnderGoalTime[n]; this
                // second check passes the live under-goal-time flag.
                if (bUnderGoalTime[i++])
                    l_idol.checkShowIdol(l_score, bUnderGoldTimeNow);
            }
            mTotalScore = l_score;
            switch (i_ScoreType)
            {
                case ScoreType.Collectables:
                    mCollectableScore += l_addedScore;
                    break;
                case ScoreType.Traps:
                    mTrapsScore += l_addedScore;
                    // Each scored trap also counts toward the destruction goal; because the test
                    // is >=, every trap after the goal plays the bonus animation again.
                    m_CurrentDestructTrap++;
                    if (m_CurrentDestructTrap >= m_DestructibleTrap)
                    {
                        mTrapsMultiplier = 2;
                        HUDGameScreen.Instance.AddBonusAnimation(HUDGameScreen.BONUS.TRAP);
                    }
                    break;
                // Idol points go into the collectable total.
                case ScoreType.Idol:
                    mCollectableScore += l_addedScore;
                    break;
            }

            // Replaces the l_score value set above: the displayed total is collectables plus
            // traps, with no timer score.
            mTotalScore = mCollectableScore + mTrapsScore;
            HUDGameScreen.Instance.updateScore(mTotalScore);

            l_scoreScript.setScore(l_addedScore);
        }
    }

    /// <summary>
    /// Only Collectables, Idol and Traps change a score total in validateScore; the other values
    /// still spawn the popup and run the idol checks.
    /// </summary>
    public enum ScoreType
    {
        None = 0,
        Collectables = 1,
        Idol = 2,
        Traps = 3,
        Death = 4,
        Timer = 5,
        Other = 6,
    }

    public void ForeceHelpPopup()
    {
		switch (mTutorialLevel)
		{
		case TutorialType.Tuto_Rotating:
			break;
		}
    }

    /// <summary>
    /// Reaching the gem goal doubles the collectable multiplier; since the test is &gt;=, each
    /// later gem replays the bonus animation.
    /// </summary>
    public void CollectGem()
    {
        m_CurrentGemCount++;

        if (m_CurrentGemCount >= m_TotalGemCount)
        {
            mCollectableMultiplier = 2;
            HUDGameScreen.Instance.AddBonusAnimation(HUDGameScreen.BONUS.COLLECTABLE);
        }
    }

    public void ShowFirstIdol()
    {
        foreach (CollectableIdol l_idol in m_IdolList)
        {
            l_idol.stagedShowFirstIdol();
        }
    }

    /// <summary>
    /// EndLevel reads components from playerInfo, so this must be called before it.
    /// </summary>
    public void RegisterAsPlayer(PlayerInfo pi)
    {
        playerInfo = pi;
        playerTr = pi.transform;
    }

    public PlayerInfo GetPlayerInfo()
    {
        return playerInfo;
    }
	
	/// <summary>
	/// A crush means the crusher sits within crushAngle of straight up from the victim and
	/// environment lies just beyond the victim on the opposite side. A crusher directly above gives
	/// 0 degrees and passes; one beside the victim gives 90 and fails.
	/// </summary>
	public bool CheckCrush( Rigidbody crusher, Rigidbody victim )	// return a bool if it is a crush or not
	{
		Vector3 gravityDir = Vector3.Normalize(-Physics.gravity);
		Vector3 victimToCrusher = crusher.position - victim.position;

		float angle = Vector3.Angle(gravityDir, Vector3.Normalize(victimToCrusher));
		
		if ( angle < crushAngle ) 
		{
			// The ray runs from the victim away from the crusher; a hit means the victim is pinned
			// against the collision layer.
			if (Physics.Raycast(victim.position, -Vector3.Normalize(victimToCrusher), checkCrushRayLenght, layerEnv))
			{
				return true;
			}	
		}
		return false;
	}

    public bool LevelFinish
    {
        get { return gameOver; }
    }
    /// <summary>
    /// Unsubscribes the death listeners first, so explosions during the win sequence are not
    /// counted.
    /// </summary>
    public void EndLevel(Vector3 pos)
    {

		Messenger.RemoveListener("IOTnt_Die", CheckIOTntDie);
		Messenger.RemoveListener("IOBase_Die", CheckIOBaseDie);

        foreach (InteractiveObjectBase l_Io in oBaseInteractiveList)
        {
            l_Io.StopSFX();
        }

        LevelCompletionStruct l_Completion = new LevelCompletionStruct(CurrentDataManager.Instance.CurrentLevel + 1);
        AchievementManager.Instance.Notify(AchievementConfig.TYPE.LEVEL_COMPLETION, l_Completion);

        // Elapsed time is truncated to whole seconds.
        QuantityBasedStruct l_ChronoStruct = new QuantityBasedStruct(AchievementConfig.ITEM.TIMER, (int)m_CurrentTimer);
        AchievementManager.Instance.Notify(AchievementConfig.TYPE.QUANTITY_BASED, l_ChronoStruct);

        InteractiveObjectPlayer l_Player = playerInfo.GetComponent(typeof(InteractiveObjectPlayer)) as InteractiveObjectPlayer;
        // The unhurt achievement needs a level index above 4 and full HP.
        if (CurrentDataManager.Instance.CurrentLevel > 4)
        {
            if (l_Player.m_Hp == l_Player.TotalHP)
            {
                QuantityBasedStruct l_Unhurt = new QuantityBasedStruct(AchievementConfig.ITEM.UNHURT, 1);
                AchievementManager.Instance.Notify(AchievementConfig.TYPE.QUANTITY_BASED, l_Unhurt);
            }
        }

        // Completing the last entry in DynamicLevelList sends the unlock-game achievement.
        if (CurrentDataManager.Instance.CurrentLevel == CurrentDataManager.Instance.DynamicLevelList.Length - 1)
        {
            QuantityBasedStruct UnlockGame = new QuantityBasedStruct(AchievementConfig.ITEM.UNLOCK_GAME, 1);
            AchievementManager.Instance.Notify(AchievementConfig.TYPE.QUANTITY_BASED, UnlockGame);
        }

        if (m_UnlockAchievementBeKind > 0)
        {
            QuantityBasedStruct l_Beaten = new QuantityBasedStruct(AchievementConfig.ITEM.THIEFALIVE, 1);
            AchievementManager.Instance.Notify(AchievementConfig.TYPE.QUANTITY_BASED, l_Beaten);
        }

        // Requires a CameraController on this same GameObject; zero flips grants the FLIP
        // achievement.
        if(gameObject.GetComponent<CameraController>().FlipCount == 0)
        {
            QuantityBasedStruct l_Flip = new QuantityBasedStruct(AchievementConfig.ITEM.FLIP, 1);
            AchievementManager.Instance.Notify(AchievementConfig.TYPE.QUANTITY_BASED, l_Flip);
        }
		
		PlayStngWin();
		
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.UIVortex);
        DynamicTutorialManager.Instance.ResetTutorialActivity();
        HUDGameScreen.Instance.ControlIsEnabledAllButton = false;
        HUDGameScreen.Instance.HideAll();
        HUDGameScreen.Instance.EndVignetActivate();
        if (m_CurrentTimer <= m_GoldTimer)
            HUDGameScreen.Instance.AddBonusAnimation(HUDGameScreen.BONUS.TIME);

        HUDGameScreen.Instance.PlayHeartBeatSfx(false);

        PlayerAnim l_PlayerAnim = (PlayerAnim)playerInfo.gameObject.GetComponent(typeof(PlayerAnim));
        // Update loads the next level one second after this time.
        timeToLoadNextLevel = Time.time + l_PlayerAnim.PlayWinAnim(pos, Pickaxe);
                
		gameOver = true;
        TimerActive = false;
        // Tagged objects that have a rigidbody are made kinematic, so physics stops moving them
        // during the win sequence.
        GameObject[] l_rbToDeactivate = GameObject.FindGameObjectsWithTag("PausePhysicsOnFlip");
        for (int i = 0; i < l_rbToDeactivate.Length; ++i)
        {
            if (l_rbToDeactivate[i].rigidbody)
                l_rbToDeactivate[i].rigidbody.isKinematic = true;
        }
    }
	
	private FabricManagerExt	m_AudioManager;
	
	/// <summary>
	/// Plays the intro track, waits its length, then switches to the waiting loop, using the TR
	/// events on treasure levels. PlayGameMusic stops this coroutine, so the waiting loop never
	/// starts if play begins during the intro.
	/// </summary>
	IEnumerator PlayIntroMusic()
	{
        if (CurrentDataManager.Instance.CurrentStaticLevelInfo.IsATreasure)
        {
            m_AudioManager.PlayMusic(FabricManagerExt.SoundEvent.MusicIntroTR);

            yield return new WaitForSeconds(m_AudioManager.FindPlayingTime(FabricManagerExt.SoundEvent.MusicIntroTR));

            m_AudioManager.PlayMusic(FabricManagerExt.SoundEvent.MusicWaitTR);
        }
        else
        {
            m_AudioManager.PlayMusic(FabricManagerExt.SoundEvent.MusicIntro);

            yield return new WaitForSeconds(m_AudioManager.FindPlayingTime(FabricManagerExt.SoundEvent.MusicIntro));

            m_AudioManager.PlayMusic(FabricManagerExt.SoundEvent.MusicWait);
        }
	}
	
	
	/// <summary>
	/// Update calls this every running frame; it always stops the intro coroutine but starts the
	/// game track only on the first call.
	/// </summary>
	void PlayGameMusic()
	{
		StopCoroutine("PlayIntroMusic");
		
		if ( !m_MusicGameAtPlay )
		{
			FabricManagerExt.SoundEvent l_SoundEvent = FabricManagerExt.SoundEvent.MusicGame;
			
			if ( CurrentDataManager.Instance.CurrentStaticLevelInfo.IsATreasure )
				l_SoundEvent = FabricManagerExt.SoundEvent.MusicGameTR;
			
			if ( m_AudioManager )
	        	m_AudioManager.PlayMusic( l_SoundEvent, false );
			
			m_MusicGameAtPlay = true;
		}
	}
	
	/// <summary>
	/// Treasure levels get the TR win stinger.
	/// </summary>
	void	PlayStngWin()
	{
		FabricManagerExt.SoundEvent l_SoundEvent = FabricManagerExt.SoundEvent.StngWin;
		
		if ( CurrentDataManager.Instance.CurrentStaticLevelInfo.IsATreasure )
			l_SoundEvent = FabricManagerExt.SoundEvent.StngWinTR;
		
		if ( EventManager.Instance != null )
			m_AudioManager.PlayMusic( l_SoundEvent, false );
	}

	//---------------------------------------------------------------------
	
	public enum DieType
	{
		Die_LostTreasure = 0,
		Die_Hp = 1
	}

#region SPEED ZOOM CONFIG

	/// <summary>
	/// Passed to StartHighlight on each interactive object when the player spawns; 0 turns
	/// highlighting off.
	/// </summary>
	public int mGlowFeatures = 0;
    #endregion
    #region RotationSFX IT

    bool isSnowballRollPlaying = false;
    bool isRotatingPlaying = false;

    public bool SnowballRollPlaying
    {
        get { return isSnowballRollPlaying; }
        set { isSnowballRollPlaying = value; }
    }

    public bool RotatingPlaying
    {
        get { return isRotatingPlaying; }
        set { isRotatingPlaying = value; }
    }

    int mFirePlaying = 0;
    public int FirePlaying
    {
        get { return mFirePlaying; }
        set { mFirePlaying = value; }
    }
    #endregion

    /// <summary>
    /// Read once in Start to show the tutorial control switch.
    /// </summary>
    public bool bShowControlBtn;
}
