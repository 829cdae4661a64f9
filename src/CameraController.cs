/*
 * Drives a camera whose orientation sets Physics.gravity, so turning the view turns the world's
 * "down". LateUpdate reads input each frame: a one-finger drag around the screen centre that feeds
 * a decaying rotation, or device tilt, plus pinch zoom. It then moves the camera between world
 * centre and player, and starts a 180-degree flip on a double tap or a hard shake. FixedUpdate
 * steps that flip, calls TileManager halfway and pins tagged rigidbodies until it ends; both share
 * the flip flags, zoom level and camPos. Gravity stays zero from Awake until the first touch
 * outside the pause area.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Awake stores this component in a static field that the Instance property returns and OnDestroy
/// clears, so Instance gives the most recently awakened controller.
/// </summary>
public class CameraController : MonoBehaviour
{
    // -------------------------------------------
    // Enums
    // -------------------------------------------

    public enum EControllerType
    {
        // Control by gravity, based on accelerometer
        eControllerTypeAccelerometer = 0,
        
        // Control by finger (similar to the original flash game)
        eControllerTypeFinger,
        eControllerTypeFingerNewCenter,
    }

    // -------------------------------------------
    // Singleton
    // -------------------------------------------
    private static CameraController instance;

    // -------------------------------------------
    // Stored references
    // -------------------------------------------
    public Transform cam;
    public Transform player;
    /// <summary>
    /// Camera component of cam, looked up in Awake; Start fixes its fieldOfView at 20, and the zoom
    /// code sets its nearClipPlane to currentZoomLevel times 7.5, e.g. 82.5 at zoom 11.
    /// </summary>
    private Camera m_MainCamera;

    // -------------------------------------------
    // Editor parameters
    // -------------------------------------------
    private float gravityDeadZone = 2f;
    private float rotationSpeed = 20f;
    /// <summary>
    /// Degrees per second added to currentFlipAngle; with 0.02 s fixed steps each step turns 10
    /// degrees, the angle reaches 180 after 18 steps, and the 19th step is trimmed to zero and ends
    /// the flip.
    /// </summary>
    private float flipSpeed = 500f;
    /// <summary>
    /// Zoom units per second for pinch zoom and the opening zoom ease; the level-finish zoom
    /// instead subtracts 0.02 times this each frame, 0.3 at the value 15.
    /// </summary>
    private float zoomSpeed = 15f;
    /// <summary>
    /// Seconds the post-flip phase waits before isFlippingDone returns and sideInputModifier
    /// changes sign; at its default of zero that happens on the first FixedUpdate after the
    /// rotation ends.
    /// </summary>
    private float postFlipDelay;

    /// <summary>
    /// Time.time of the last single tap that did not flip; a tap no later than
    /// mTimeBetweenTouchCount after it flips, and the stored time is then pushed back by that
    /// amount so a third tap cannot chain off the same pair.
    /// </summary>
    private float mLastTouchTime = 0.0f;

    private bool m_PausedClip;
    /// <summary>
    /// When true the camera follows the player's position exactly; when false MakePlayerVisible
    /// places it between the world centre and the player according to the zoom.
    /// </summary>
    private bool m_isPlayerCenter;
    
    // Private
    
public float initialZoomLevel = 5f; // default zoom level at the start of the game
    private float showAllLevelZoom = 10f;
    /// <summary>
    /// Pinch zoom is clamped between this and maxZoomLevel; a larger level means a farther camera,
    /// since the camera sits 10 * (1 + level) units from the z = 0 plane, e.g. 55 at 4.5.
    /// </summary>
    private float minZoomLevel = 4.5f;
    /// <summary>
    /// Replaced in Start by GameMaster's m_MaxZoomLevel, which is also the zoom every level opens
    /// at.
    /// </summary>
    private float maxZoomLevel = 11f;
    private float pausedZoom = 20f;

    // Touch velocity
    private float mTimeBetweenTouchCount = 0.2f; // 200 milliseconds to double rotation

    // Max rotation angle depending of the velocity*mRotationSensibility
    private float mTouchSensibility = 0.5f; // 50$ of sensibility by default

    // After control change
    private float m_LastTouchFrame;
    /// <summary>
    /// Frame limit for the double tap; the counter is set to this value after every flip, so the
    /// next tap cannot pass the frame check.
    /// </summary>
    private float m_LastTouchFrameTODO = 8.0f;

    // After difference of touch rotation
    private int m_Startafter = 10; // Frames after the camera rotated

    // For iOS/Android (Input.acceleration) tweaking
public float gravity = 9.81f; // Global gravity
/// <summary>
/// Replaced in Awake by the stored preference when ProgressionManager exists; both update loops
/// switch on it, and changeCameraControl writes it back to the preference.
/// </summary>
public EControllerType activeControllerType = EControllerType.eControllerTypeFinger;

    // Post-modifier of the input parameter (depending on the flip count)
    private bool isFlippingDone = true;
    /// <summary>
    /// Either 1 or -1, negated each time a post-flip phase ends; tilt mode multiplies the
    /// accelerometer input by it.
    /// </summary>
    private float sideInputModifier = 1f;
    
    private Vector3 tempVector = new Vector3(0f,0f,0f);
    public float minDist = -50f; // minimum zoom out distance
    public float maxDist = 10f; // maximum zoom in distance

    /// <summary>
    /// Cleared when a flip starts and set back in FixedUpdate once no finger touches the screen, so
    /// a new tap is accepted only after every finger has lifted since that flip began.
    /// </summary>
    private bool isFingerRelease = true; // Can rotate again only if finger has been release

    // -------------------------------------------
    // Variables dealing with flipping
    // -------------------------------------------
    private float m_DeadCenter_Zone = 50.0f; // Zone around rotation limit from the center of the screen

    
    /// <summary>
    /// Gravity as sampled at the last change check; Vector3.zero means no sample yet, so the first
    /// check only records it.
    /// </summary>
    private Vector3 oldGravity = Vector3.zero;

    // Flipping
    private int m_deadTime = 0;
    private int m_deadTimeTODO = 12;

    /// <summary>
    /// Axis for the finger-mode flip, gravity turned 90 degrees in the screen plane: gravity (0,
    /// -9.81) gives (9.81, 0), so the camera turns around the world x direction through
    /// m_RotationPoint.
    /// </summary>
    private Vector3 oFlipVector = Vector3.zero;

    // Tutorial tweens
    private Hashtable itweenEffect = new Hashtable();
    private Hashtable itweenEffectArrow = new Hashtable();

    private float posX = -1f;
    private float posY = -1f;

    // Center of the screen
    private Vector3 oPivo = new Vector3(Screen.width / 2, Screen.height / 2, 0f);

    // -------------------------------------------
    // Public variables
    // -------------------------------------------
    private struct BeamableObjectInfo
    {
        public Rigidbody body;
        public Vector3 position;
        public Quaternion rotation;
    }
    
    /// <summary>
    /// RotateFromStart becomes true at the first touch that starts play; RotateThisFrame holds the
    /// outcome of the latest gravity-change check, so it keeps its value during the 11 steps
    /// between checks.
    /// </summary>
    public bool RotateFromStart      { get { return m_RotateFromStart; } }
    public bool RotateThisFrame      { get { return m_RotateThisFrame; } }
/// <summary>
/// Counts flips started by taps or shakes; tutorial auto-flips do not increment it.
/// </summary>
public int FlipCount { get { return flipCount; } }
    public bool IsFlipping { get { return isFlipping; } }
    
    /// <summary>
    /// Registers the singleton, zeroes gravity so bodies do not fall before the first touch, and
    /// caches the camera and the world-centre transform, so cam and worldCenterPoint need to be
    /// assigned before this runs.
    /// </summary>
    void Awake()
    {
        instance = this;

        Physics.gravity = Vector3.zero;

        m_MainCamera = cam.GetComponent<Camera>();

        worldCenterPointTr = worldCenterPoint.transform;

        // Sensitivity and control type come from saved settings only when a ProgressionManager
        // exists; otherwise the field defaults stay.
        if(ProgressionManager.Instance)
        {
            mTouchSensibility = OptionsManager.Instance.mRotationSensibility;
            activeControllerType = ProgressionManager.Instance.oPreferenceControlType;
            
        }
    }

    // Use this for initialization
    void Start()
    {
        // Looked up as a child of the camera transform; Transform.Find gives null when no such
        // child exists.
        ferns = cam.transform.Find("BorderFerns");

        m_MainCamera.fieldOfView = 20;

        waitBeforeStart = false;
        isFlipping = false;
        isPostFlipping = false;
        isFlippingDone = true;
        currentFlipAngle = 0f;
        postFlipTimer = 0f;
        sideInputModifier = 1f;
        isFlipped = false;
        // The level opens at GameMaster's maximum zoom, and after the first touch FixedUpdate
        // eases it down to the saved OptionsManager zoom; here the camera z is -10 * (1 + zoom),
        // e.g. -120 at zoom 11, with the near clip plane at 82.5.
        currentZoomLevel = GameMaster.Instance.m_MaxZoomLevel;
        m_MainCamera.nearClipPlane = currentZoomLevel * 7.5f;

        // MakePlayerVisible runs before maxZoomLevel is refreshed from GameMaster below, so this
        // first placement uses the field's default bound of 11.
        MakePlayerVisible();
        camPos.z = 10f * (1f + currentZoomLevel) * -1f;
        cam.position = camPos;
        maxZoomLevel = GameMaster.Instance.m_MaxZoomLevel;

        SetFernPosition();

        trans = transform;

        // Holds BeamableObjectInfo values boxed in an ArrayList; it is cleared and refilled at
        // every flip start.
        beamOnFlipBodies = new ArrayList();
        m_AudioManager = FabricManagerExt.Instance;

        // Lets LateUpdate's waiting branch call OnStart or PrepareToStart.
        isStart = true;

        flipCount = 0;


        // The audio listener is moved to this camera only when Fabric's manager exists;
        // m_AudioManager is taken from FabricManagerExt either way, and PlayZoomSfx checks it
        // before use.
        if(Fabric.FabricManager.Instance != null)
        {
            SetAudioListener();
        }
        
    }
    public void changeSensibilityControl(float l_Sensibility)
    {
        mTouchSensibility = l_Sensibility;
    }

    /// <summary>
    /// Switches control mode at once, taking effect on the next FixedUpdate and LateUpdate, and
    /// stores it in ProgressionManager's preference, which Awake reads.
    /// </summary>
    public void changeCameraControl(EControllerType oCameraControl)
    {
        Debug.Log("oCameraControl : " + oCameraControl);
        activeControllerType = oCameraControl;
        ProgressionManager.Instance.oPreferenceControlType = activeControllerType;
    }

    void OnDestroy()
    {
        instance = null;
    }
    
    /// <summary>
    /// Physics-rate half of the controller: starts play on the first touch, eases the opening zoom,
    /// samples gravity changes, pins tagged bodies, steps the flip and its post-flip wait, and in
    /// tilt mode nudges the roll toward a quarter turn. Time.deltaTime here is the fixed timestep.
    /// </summary>
    private void FixedUpdate()
    {
        if (!waitBeforeStart)
        {
            // Before play starts, a touch begins it only once the player has spawned, no popup is
            // open and the pointer lies outside oPauseRect, which LateUpdate builds on its first
            // call.
            if (!RotateFromStart && GameMaster.Instance.PlayerSpawn && !PopupManager.Instance.popupOpen)
            {
                if (Input.touchCount > 0 && !oPauseRect.Contains(Input.mousePosition))
                {
                    m_RotateFromStart = true;

                    HUDGameScreen.Instance.SetTapToStart = false;

                    // From the first touch, gravity points along the camera's down direction, so
                    // objects fall toward the bottom of the screen.
                    Physics.gravity = -cam.transform.up * gravity;

                    // Only the current level is clamped here; the saved target is used as stored,
                    // and the branch below eases toward it.
                    targetZoomLevel = OptionsManager.Instance.mZoomLevel;

                    if (currentZoomLevel < minZoomLevel)
                    {
                        currentZoomLevel = minZoomLevel;
                    }
                    if (currentZoomLevel > maxZoomLevel)
                    {
                        currentZoomLevel = maxZoomLevel;
                    }
                }
            }
            else if(!bTargetAchieve && GameMaster.Instance.PlayerSpawn && !PopupManager.Instance.popupOpen )
            {
                // Reduce slowly the zoom to achieve the target 
                if (currentZoomLevel > targetZoomLevel)
                {
                    // Eases the zoom down at zoomSpeed per second: from 11 to a target of 5 at 15
                    // per second takes 0.4 s, or 20 fixed steps of 0.02 s. When the level is
                    // already at or below the target, the else branch marks it reached without
                    // changing the zoom.
                    currentZoomLevel -= Time.deltaTime * zoomSpeed;
                    if (currentZoomLevel < targetZoomLevel)
                    {
                        currentZoomLevel = targetZoomLevel;
                        bTargetAchieve = true;
                    }
                    m_MainCamera.nearClipPlane = (currentZoomLevel * 7.5f);
                }
                else
                    bTargetAchieve = true;
            }
            
            // ------------------------------------------------------
            // Detect a change of gravity since the last check
            
            if (m_StartafterDone++ > m_Startafter)
            {
                // The first check only records gravity; later checks compare against this
                // snapshot.
                if (oldGravity == Vector3.zero)
                {
                    oldGravity = Physics.gravity;
                    m_StartafterDone = 0;
                }
                else
                {   
                    // A jump of 5 or more on x or y counts as a rotation: turning gravity of 9.81
                    // by 45 degrees from straight down moves x by about 6.94 and is flagged, while
                    // 20 degrees moves x by about 3.36 and y by 0.59 and is not.
                    if (Mathf.Abs(oldGravity.x - Physics.gravity.x) >= 5f || Mathf.Abs(oldGravity.y - Physics.gravity.y) >= 5f)
                    {
                        oldGravity = Physics.gravity;

                        m_RotateThisFrame = true;
                        
                        m_StartafterDone = 0;
                    }
                    else
                    {   // No rotation since the last check
                        m_RotateThisFrame = false;

                        m_StartafterDone = 0;
                    }
                }
            }
            
            // ------------------------------------------------------
            // Beamable objects

            if (isFlipping || isPostFlipping)
            {
                // On each fixed step of the flip and post-flip phases the stored pose is written
                // back, so tagged bodies cannot drift while gravity swings with the camera.
                for (int l_Index = 0; l_Index < beamOnFlipBodies.Count; l_Index++)
                {
                    BeamableObjectInfo objectInfo
                        = (BeamableObjectInfo)beamOnFlipBodies[l_Index];

                    if (objectInfo.body != null)
                    {
                        objectInfo.body.position = objectInfo.position;
                        objectInfo.body.rotation = objectInfo.rotation;
                        // Velocities are cleared only on non-kinematic bodies; kinematic ones just
                        // get their pose reset.
                        if (!objectInfo.body.isKinematic)
                        {
                            objectInfo.body.velocity = Vector3.zero;
                            objectInfo.body.angularVelocity = Vector3.zero;
                        }
                    }
                }
            }

            // ------------------------------------------------------
            // Flipping procedures

            if (!flipOnce && isFlipping)
            {
                
                // TileManager.Flip is called once per flip, on the first step where the angle
                // reaches 90 degrees; flipOnce blocks further calls until the flip ends.
                if (!isFlipped)                
                {
                    if (currentFlipAngle >= 90f)
                    {   
                        TileManager.Instance.Flip();                                                            
                        flipOnce = true;
                    }
                }
                else
                {
                    if (currentFlipAngle >= 90f)
                    {   
                        TileManager.Instance.Flip();                                                            
                        flipOnce = true;
                    }
                }
            }

            if (isFlipping)
            {
                // Any overshoot past 180 is trimmed from the last step, so the total rotation of
                // one flip comes to exactly 180 degrees.
                float frFlipSpeed = flipSpeed * Time.deltaTime;

                currentFlipAngle += frFlipSpeed;

                if (currentFlipAngle > 180f)
                {
                    frFlipSpeed -= (currentFlipAngle - 180f);

                    isFlipping = false;

                    // Should prevent control for some time
                    HUDGameScreen.Instance.ControlIsEnabledAllButton = true;

                    // Re-arms the halfway call for the next flip, and the post-flip wait starts
                    // from zero.
                    flipOnce = false;

                    isPostFlipping = true;
                    postFlipTimer = 0f;

                    // Toggles on each completed flip; LateUpdate then places the camera on the
                    // positive z side instead of the negative, e.g. z = 60 rather than -60 at zoom
                    // 5.
                    if (isFlipped)
                    {
                        isFlipped = false;
                    }
                    else
                    {
                        isFlipped = true;
                    }
                }

                // Worked out every step from the current gravity, which LateUpdate leaves
                // unchanged while isFlipping is set.
                oFlipVector.x = (-Physics.gravity.y);
                oFlipVector.y = (Physics.gravity.x);
                

                // Tilt mode turns around the camera's up or right axis depending on whether
                // gravity's x or y part is larger, with the choice swapped when
                // mAngularFlipInverse is set; finger mode uses oFlipVector. Both pivot on
                // m_RotationPoint.
                switch (activeControllerType)
                {
                    case EControllerType.eControllerTypeAccelerometer:
                        if(!mAngularFlipInverse)
                        {
                            if (Mathf.Abs(Physics.gravity.x) > Mathf.Abs(Physics.gravity.y))
                            {
                                // Last to newest orientation
                                cam.transform.RotateAround(m_RotationPoint, cam.transform.up, frFlipSpeed);
                            }
                            else
                            {
                                cam.transform.RotateAround(m_RotationPoint, cam.transform.right, frFlipSpeed);
                            }
                        }
                        else
                        {
                            if (Mathf.Abs(Physics.gravity.x) > Mathf.Abs(Physics.gravity.y))
                            {
                                // Last to newest orientation
                                cam.transform.RotateAround(m_RotationPoint, cam.transform.right, frFlipSpeed);
                            }
                            else
                            {
                                cam.transform.RotateAround(m_RotationPoint, cam.transform.up, frFlipSpeed);
                            }
                        }
                        break;
                    
                    case EControllerType.eControllerTypeFinger:
                        cam.transform.RotateAround(m_RotationPoint, oFlipVector, frFlipSpeed);
                        break;
                }
            }
            else if (isPostFlipping)
            {
                // Once the rotation is over, the wait runs until postFlipTimer reaches
                // postFlipDelay; then flips are allowed again and tilt input changes sign.
                postFlipTimer += Time.deltaTime;

                if (postFlipTimer >= postFlipDelay)
                {
                    isPostFlipping = false;
                    isFlippingDone = true;
                    sideInputModifier *= -1;
                }
            }
            else if (!isPostFlipping && !isFlippingDone)
            {
                // Starts the post-flip wait when a flip is marked unfinished while neither phase
                // is running.
                isPostFlipping = true;
                postFlipTimer = 0f;
            }

            // -----------------------
            //  Replace EulerAngle each quarter of flipped screen
            // -----------------------

            switch (activeControllerType)
            {

                // Tilt mode, outside flips: each step moves the roll (local z angle) 0.5 degrees
                // toward the nearest multiple of 90 and clamps on arrival. A roll of 100 steps
                // down to 90, and one of 80 steps up to 90. Exact multiples of 90 match no range
                // and stay as they are. mAngularFlipInverse becomes true when the target is 90 or
                // 270 and false otherwise.
                case EControllerType.eControllerTypeAccelerometer:
                    if (!isFlipping)
                    {
                        mActualEulerAngle = trans.localEulerAngles;

                        for (int l_StepIndex = 0; l_StepIndex < 4; l_StepIndex++)
                        {

                            if (mActualEulerAngle.z > (l_StepIndex * 90) && mActualEulerAngle.z <= (45 + (l_StepIndex * 90)))
                            {
                                mReplaceEulerAngle = trans.localEulerAngles;
                                mReplaceEulerAngle.z -= mReplacementSpeed;
                                if (l_StepIndex == 0)
                                {
                                    // A step past the target is clamped onto it, e.g. 0.3 minus
                                    // 0.5 gives -0.2, which becomes 0.
                                    if (mReplaceEulerAngle.z < (l_StepIndex * 90) || mReplaceEulerAngle.z > 350)
                                    {
                                        mReplaceEulerAngle.z = (l_StepIndex * 90);
                                    }
                                }
                                else if (mReplaceEulerAngle.z < (l_StepIndex * 90))
                                {
                                    mReplaceEulerAngle.z = (l_StepIndex * 90);
                                }
                                trans.localEulerAngles = mReplaceEulerAngle;

                                if (l_StepIndex == 1 || l_StepIndex == 3)
                                {
                                    mAngularFlipInverse = true;
                                }
                                else
                                {
                                    mAngularFlipInverse = false;
                                }
                            }
                            else if (mActualEulerAngle.z > (45 + (l_StepIndex * 90)) && mActualEulerAngle.z < (90 + (l_StepIndex * 90)))
                            {
                                mReplaceEulerAngle = trans.localEulerAngles;
                                mReplaceEulerAngle.z += mReplacementSpeed;
                                
                                if (l_StepIndex == 3)
                                {
                                    // Likewise 359.8 plus 0.5 passes 360 and is clamped to 360.
                                    if (mReplaceEulerAngle.z > 90 + (l_StepIndex * 90) || mReplaceEulerAngle.z < 10)
                                    {
                                        mReplaceEulerAngle.z = (90 + (l_StepIndex * 90));
                                    }
                                }
                                else if (mReplaceEulerAngle.z > 90 + (l_StepIndex * 90))
                                {
                                    mReplaceEulerAngle.z = (90 + (l_StepIndex * 90));
                                }
                                trans.localEulerAngles = mReplaceEulerAngle;

                                if (l_StepIndex == 0 || l_StepIndex == 2)
                                {
                                    mAngularFlipInverse = true;
                                }
                                else
                                {
                                    mAngularFlipInverse = false;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        // Prevent an instant rotation correction consecutive of a flip
        if (!isFingerRelease && Input.touchCount == 0)
        {
            // Runs on every fixed step, even before play starts, and re-arms taps once every
            // finger has lifted.
            isFingerRelease = true;
        }

    }

    void SetFernPosition()
    {
    }
    void SetHowTo()
    {
    }

    /// <summary>
    /// Frame-rate half: builds the pause rectangle once, then returns early until play starts or
    /// while a popup is open. After that a finished level zooms in, the first 12 frames only place
    /// the camera, and normal frames read the active control, place the camera, start a requested
    /// flip, run tutorial automation and update the zoom sound.
    /// </summary>
    void LateUpdate()
    {
        if (!bInit)
        {
            // The rectangle spans from the screen's bottom-left corner to the motion button's
            // position offset by the pause button's width and height, converted to pixels through
            // the HUD camera.
            float fBtnWidth = HUDGameScreen.Instance.m_PauseBtn.GetComponent<UIButton>().width;
            float fBtnHeight = HUDGameScreen.Instance.m_PauseBtn.GetComponent<UIButton>().height;
            
            Vector3 posPauseBtn = HUDGameScreen.Instance.m_MotionBtn.transform.position;
            
            posPauseBtn.x += fBtnWidth;
            posPauseBtn.y += fBtnHeight;

            Vector3 posPauseCorner = HUDGameScreen.Instance.mCamera.WorldToScreenPoint(posPauseBtn);

            oPauseRect = new Rect(0, 0, posPauseCorner.x, posPauseCorner.y);

            bInit = true;
        }


        if (!RotateFromStart)
        {
            return;
        }

        if (PopupManager.Instance.popupOpen)
        {
            return;
        }

        // Level finished: zoom drops by 0.3 per frame at zoomSpeed 15 and may go as low as 2,
        // below minZoomLevel, e.g. from 5 to 2 in 10 frames, while the camera keeps following.
        if (GameMaster.Instance.LevelFinish)
        {
            currentZoomLevel -= (0.02f * zoomSpeed);

            currentZoomLevel = Mathf.Clamp(currentZoomLevel, 2f, maxZoomLevel);

            m_MainCamera.nearClipPlane = (currentZoomLevel * 7.5f);

            // The camera z is 10 * (1 + zoom) on the flipped side and its negative otherwise; x
            // and y come from the player or from MakePlayerVisible.
            if (isFlipped)
            {
                if (m_isPlayerCenter)
                {
                    camPos = player.position;
                }
                else
                {
                    MakePlayerVisible();
                }
                camPos.z = 10f * (1f + currentZoomLevel);
                cam.position = camPos;
            }
            else
            {
                if (m_isPlayerCenter)
                {
                    camPos = player.position;
                }
                else
                {
                    MakePlayerVisible();
                }
                camPos.z = 10f * (1f + currentZoomLevel) * -1f;
                cam.position = camPos;
            }
            return;
        }
        else
        {
            // Counts off 12 frames after play starts during which only the camera is placed, and
            // not even that while a flip runs.
            if (m_deadTime++ < m_deadTimeTODO)
            {
                if (!isFlipping && !isPostFlipping)
                {
                    if (isFlipped)
                    {
                        if (m_isPlayerCenter)
                        {
                            camPos = player.position;
                        }
                        else
                        {
                            MakePlayerVisible();
                        }

                        camPos.z = 10f * (1f + currentZoomLevel);
                        cam.position = camPos;
                    }
                    else
                    {
                        if (m_isPlayerCenter)
                        {
                            camPos = player.position;
                        }
                        else
                        {
                            MakePlayerVisible();
                        }
                        camPos.z = 10f * (1f + currentZoomLevel) * -1f;
                        cam.position = camPos;
                    }
                }
                return;
            }
        }

        if (!waitBeforeStart)
        {
            switch (activeControllerType)
            {
                // 1. CONTROL with accelerometer
                case EControllerType.eControllerTypeAccelerometer:
                    if (!isFlipping)
                    {
                        // Only the tilt's x and y are used: z is dropped and the result
                        // normalised, so gravity has full strength whatever the tilt size, and
                        // with x and y both zero Vector3.Normalize gives zero gravity.
                        acc.x = Input.acceleration.x;
                        acc.y = Input.acceleration.y;

                        // Tweak for normal control while totally upsidedown
                        acc *= sideInputModifier;
                        acc.z = 0f;
                        acc.Normalize();

                        // The tilt is turned into a world direction through
                        // cam.TransformDirection, so it acts relative to the camera's current
                        // roll.
                        if (DynamicTutorialManager.Instance.canRotate() && !GameMaster.Instance.LevelFinish
                            && GameMaster.Instance.PlayerSpawn)
                        {
                            // Rotate the world relative to the camera
                            Physics.gravity = cam.TransformDirection(acc * gravity) * sideInputModifier;

                            m_RotateFromStart = true;
                        }

                        if (Input.touchCount >= 2 && DynamicTutorialManager.Instance.canZoom() && !GameMaster.Instance.LevelFinish)
                        {
                            Touch touch1 = Input.GetTouch(0);
                            Touch touch2 = Input.GetTouch(1);

                            // Pinch: the distance between the two touches now, minus their
                            // distance one frame earlier (positions less deltaPosition). Closing
                            // the fingers from 300 to 295 px gives -5 and raises the zoom level,
                            // moving the camera away; spreading them lowers it; changes within 2
                            // px are ignored.
                            float newDeltaZoom = Vector2.Distance(touch1.position, touch2.position) - Vector2.Distance(touch1.position - touch1.deltaPosition, touch2.position - touch2.deltaPosition);

                            if (newDeltaZoom < -2f)
                            {
                                currentZoomLevel += Time.deltaTime * zoomSpeed;

                                currentZoomLevel = Mathf.Clamp(currentZoomLevel, minZoomLevel, maxZoomLevel);

                                // The zoom is saved to OptionsManager, so the next level eases to
                                // it after its first touch.
                                OptionsManager.Instance.mZoomLevel = currentZoomLevel;

                                m_MainCamera.nearClipPlane = (currentZoomLevel * 7.5f);

                                SetFernPosition();
                            }
                            else if (newDeltaZoom > 2f)
                            {
                                currentZoomLevel -= Time.deltaTime * zoomSpeed;

                                currentZoomLevel = Mathf.Clamp(currentZoomLevel, minZoomLevel, maxZoomLevel);

                                OptionsManager.Instance.mZoomLevel = currentZoomLevel;

                                m_MainCamera.nearClipPlane = (currentZoomLevel * 7.5f);

                                SetFernPosition();
                            }
                        }
                    }
                    break;

                // 2. CONTROL with finger
                case EControllerType.eControllerTypeFinger:
                    // Finger mode, outside flips: one finger rotates and two or more zoom.
                    if (!isFlipping)
                    {
                        if (Input.touchCount == 1)
                        {

                            if (DynamicTutorialManager.Instance.canRotate() && !GameMaster.Instance.LevelFinish
                                && GameMaster.Instance.PlayerSpawn)
                            {
                                Touch l_Touch = Input.GetTouch(0);

                                m_RotateFromStart = true;

                                float l_RotationAngle = 0f;

                                oNewPos.x = l_Touch.position.x;
                                oNewPos.y = l_Touch.position.y;

                                // A zero Touch.deltaTime would divide by zero, so the angle stays
                                // 0 in that case. Otherwise deltaPosition is scaled to one frame:
                                // 20 px moved over 0.05 s, at a 0.0167 s frame, counts as about
                                // 6.7 px.
                                if (l_Touch.deltaTime != 0)
                                {
                                    // Replace last position to "1" frame ago (OR mouse/finger position at n-1 frame)
                                    oOldPos.x = l_Touch.position.x - l_Touch.deltaPosition.x * (Time.deltaTime / l_Touch.deltaTime);
                                    oOldPos.y = l_Touch.position.y - l_Touch.deltaPosition.y * (Time.deltaTime / l_Touch.deltaTime);

                                    // Angle between the old and new finger positions as seen from
                                    // the screen centre, converted from degrees to radians before
                                    // it feeds the inertia.
                                    l_RotationAngle = Vector3.Angle(oOldPos - oPivo, oNewPos - oPivo) * Mathf.PI / 180f;

                                    // Sign
                                    float l_Sign = Mathf.Sign(Vector3.Cross((oOldPos - oPivo), (oNewPos - oPivo)).z) * -1;

                                    // The cross product's z is positive for a counter-clockwise
                                    // move on screen (pixel y grows upward) and the sign is
                                    // negated. Relative to the centre, moving from (100, 0) to
                                    // (100, 10) turns about 5.71 degrees, or 0.0997 rad,
                                    // counter-clockwise and is stored as -0.0997.
                                    l_RotationAngle *= l_Sign;
                                }

                                // Outside the dead zone the inertia keeps the largest angle seen
                                // in the current direction, and a drag in the other direction
                                // replaces it at once; inside the zone it is left to decay.
                                if (Mathf.Abs(oNewPos.x - oPivo.x) + Mathf.Abs(oNewPos.y - oPivo.y) > m_DeadCenter_Zone)
                                {   // Detemine values if the finger is inside this zone

                                    // Compare if current angle is different from the previous one

                                    if (l_RotationAngle > 0)
                                    {
                                        rotateClockwise = true;
                                        if (rotationAngleInertia < l_RotationAngle)
                                        {
                                            rotationAngleInertia = l_RotationAngle;
                                        }
                                    }
                                    else if (l_RotationAngle < 0)
                                    {
                                        if (rotateClockwise || rotationAngleInertia > l_RotationAngle)
                                        {
                                            rotationAngleInertia = l_RotationAngle;
                                        }

                                        rotateClockwise = false;
                                    }
                                }
                            }
                            else
                            {
                                // One touch while rotation is not allowed (tutorial lock, finished
                                // level or no player) stops the inertia at once.
                                rotationAngleInertia = 0.0f;
                            }

                        }
                        else if (Input.touchCount >= 2 && DynamicTutorialManager.Instance.canZoom() && !GameMaster.Instance.LevelFinish
                                && GameMaster.Instance.PlayerSpawn)
                        {
                            m_RotateFromStart = true;

                            Touch touch1 = Input.GetTouch(0);
                            Touch touch2 = Input.GetTouch(1);

                            float newDeltaZoom = Vector2.Distance(touch1.position, touch2.position) - Vector2.Distance(touch1.position - touch1.deltaPosition, touch2.position - touch2.deltaPosition);

                            if (newDeltaZoom < -2f)
                            {
                                currentZoomLevel += Time.deltaTime * zoomSpeed;

                                currentZoomLevel = Mathf.Clamp(currentZoomLevel, minZoomLevel, maxZoomLevel);

                                m_MainCamera.nearClipPlane = (currentZoomLevel * 7.5f);
                                OptionsManager.Instance.mZoomLevel = currentZoomLevel;

                                SetFernPosition(); ;
                            }
                            else if (newDeltaZoom > 2f)
                            {
                                currentZoomLevel -= Time.deltaTime * zoomSpeed;

                                currentZoomLevel = Mathf.Clamp(currentZoomLevel, minZoomLevel, maxZoomLevel);

                                m_MainCamera.nearClipPlane = (currentZoomLevel * 7.5f);

                                OptionsManager.Instance.mZoomLevel = currentZoomLevel;

                                SetFernPosition();
                            }
                        }

                        // Applied every frame unless a flip is unfinished, with the sign reversed
                        // while flipped, and shrunk by 20% each frame: 0.1 rad becomes 0.08, then
                        // 0.064, and falls below 0.001 after 21 frames.
                        if (rotationAngleInertia != 0.0f && isFlippingDone)
                        {
                            float l_RotationAngle = rotationAngleInertia;

                            if (isFlipped)
                            {
                                l_RotationAngle *= -1;
                            }
                            else
                            {
                                l_RotationAngle *= 1;
                            }

                            trans.RotateAroundLocal(Vector3.forward, l_RotationAngle);

                            rotationAngleInertia *= 0.80f;
                        }

                        // Gravity is worked out again from the camera's down direction every frame
                        // outside flips, so it follows whatever rotation the camera has received.
                        Physics.gravity = -cam.transform.up * gravity;
                    }

                    break;
            }

            // Camera follow is skipped during a flip and its wait, while FixedUpdate turns the
            // camera about m_RotationPoint.
            if (!isFlipping && !isPostFlipping)
            {
                if (isFlipped)
                {
                    if (m_isPlayerCenter)
                    {
                        camPos = player.position;
                    }
                    else
                    {
                        MakePlayerVisible();
                    }
                    camPos.z = 10f * (1f + currentZoomLevel);
                    cam.position = camPos;
                }
                else
                {
                    if (m_isPlayerCenter)
                    {
                        camPos = player.position;
                    }
                    else
                    {
                        MakePlayerVisible();
                    }
                    camPos.z = 10f * (1f + currentZoomLevel) * -1f;
                    cam.position = camPos;
                }
            }

            // ----------------------------------------------
            // Short motion to flip manually
            bool l_ManualFlip = false;

            switch (activeControllerType)
            {
                case EControllerType.eControllerTypeAccelerometer:
                    // In tilt mode, an acceleration above 2 (Input.acceleration is in units of g)
                    // requests a flip.
                    if (Input.acceleration.magnitude > 2f && isFlippingDone)
                    {
                        l_ManualFlip = true;
                    }
                    break;
            }

            if (Input.touchCount == 1 
                && isFlippingDone)
            {   // No taping over the flipping animation
                Touch l_touch = Input.GetTouch(0);

                // Only a touch that has just begun counts. Either the frame check or the time
                // check can trigger a flip, and both then reset, so a third quick tap starts a new
                // pair; any other tap becomes the first of a pair. Taps 0.15 s apart flip even
                // when more than 8 frames separate them.
                if (l_touch.phase == TouchPhase.Began && isFingerRelease)
                {
                    if (m_LastTouchFrame < m_LastTouchFrameTODO)
                    {
                        l_ManualFlip = true;

                        m_LastTouchFrame = m_LastTouchFrameTODO;
                    }
                    else if(Time.time <= mLastTouchTime + mTimeBetweenTouchCount)
                    {
                        l_ManualFlip = true;

                        m_LastTouchFrame = m_LastTouchFrameTODO;
                        
                        mLastTouchTime -= mTimeBetweenTouchCount;
                    }
                    else
                    {
                        mLastTouchTime = Time.time;
                        m_LastTouchFrame = 0;
                    }
                }
            }

            // Counts every LateUpdate that gets this far, so tap gaps are measured in rendered
            // frames.
            m_LastTouchFrame++;

            if (l_ManualFlip)
            {
                bool p_Do = true;

                // On level 1 a flip request is dropped when the pointer is in the bottom-right
                // corner, more than 75% across and below 20% of the height; on a 1024x768 screen
                // that means x above 768 and y below 153.6.
                if (CurrentDataManager.Instance.CurrentLevel == 1)
                {
                    if (Input.mousePosition.x > Screen.width * 0.75f)
                    {
                        if (Input.mousePosition.y < Screen.height * 0.20f)
                        {
                            p_Do = false;
                        }
                    }
                }

                // Starting a flip raises the counter, disables the HUD buttons until the rotation
                // ends, and records every rigidbody tagged PausePhysicsOnFlip for FixedUpdate to
                // hold in place; tagged objects without a rigidbody are skipped.
                if (DynamicTutorialManager.Instance.canFlip() && !GameMaster.Instance.LevelFinish && p_Do)
                {
                    ++flipCount;
                    isFingerRelease = false;
                    m_RotateFromStart = true;

                    isFlipping = true;
                    HUDGameScreen.Instance.ControlIsEnabledAllButton = false;
                    isFlippingDone = false;
                    currentFlipAngle = 0f;

                    // For beamable objects
                    beamOnFlipBodies.Clear();
                    GameObject[] objectsList = GameObject.FindGameObjectsWithTag("PausePhysicsOnFlip");
                    
                    for (int i = 0; i < objectsList.Length; i++)
                    {
                        if (objectsList[i].rigidbody)
                        {
                            BeamableObjectInfo objectInfo;
                            objectInfo.body = objectsList[i].rigidbody;
                            objectInfo.position = objectsList[i].rigidbody.position;
                            objectInfo.rotation = objectsList[i].rigidbody.rotation;
                            beamOnFlipBodies.Add(objectInfo);
                        }
                    }

                    m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.Flip);
                }
            }
        }
        else
        {
            // While waitBeforeStart is set, the camera follows without input, and PrepareToStart
            // keeps time frozen until a finger touches, when OnStart resumes it.
            if (m_isPlayerCenter)
            {
                camPos = player.position;
            }
            else
            {
                MakePlayerVisible();
            }
            camPos.z -= 10f * (1f + currentZoomLevel);
            cam.position = camPos;

            if (isStart)
            {
                if (Input.touchCount >= 1)
                {
                    OnStart();
                }
                else
                {
                    PrepareToStart();
                }
            }
        }

        if (DynamicTutorialManager.Instance.tutorialActive())
        {

            if (DynamicTutorialManager.Instance.AutoRotate)
            {
                // Rotate the world for the control
                DynamicTutorialManager.Instance.AutoRotate = false;

                // Tutorial auto-rotate: any running tween on this object is stopped, then iTween
                // turns it to the requested z angle and calls rotateTo when done. The arrow turns
                // to the negated angle with the same easing and duration. The flag is cleared
                // first, so this happens once per request.
                itweenEffect.Clear();
                iTween.Stop(trans.gameObject);
                itweenEffect.Add("z", DynamicTutorialManager.Instance.AutoRotateTo);
                itweenEffect.Add("easetype", iTween.EaseType.easeInOutSine);
                itweenEffect.Add("time", DynamicTutorialManager.Instance.AutoRotateDuration);
                itweenEffect.Add("oncompletetarget", gameObject);
                itweenEffect.Add("oncomplete", "rotateTo");
                iTween.RotateTo(trans.gameObject, itweenEffect);

                // Rotate the arrow in screen for the tutorial
                itweenEffectArrow.Clear();
                itweenEffectArrow.Add("z", DynamicTutorialManager.Instance.AutoRotateTo * -1);
                itweenEffectArrow.Add("easetype", iTween.EaseType.easeInOutSine);
                itweenEffectArrow.Add("time", DynamicTutorialManager.Instance.AutoRotateDuration);
                iTween.RotateTo(DynamicTutorialManager.Instance.tutorialArrow_1(), itweenEffectArrow);
            }

            if (DynamicTutorialManager.Instance.AutoZoom)
            {
                // Auto-zoom raises the level at a third of zoomSpeed, 5 per second at 15, until it
                // passes AutoZoomTo; when that target is at or above maxZoomLevel, the clamp holds
                // the level at the bound and the flag stays set.
                currentZoomLevel += Time.deltaTime * zoomSpeed/3;

                currentZoomLevel = Mathf.Clamp(currentZoomLevel, minZoomLevel, maxZoomLevel);

                m_MainCamera.nearClipPlane = (currentZoomLevel * 7.5f);

                if (currentZoomLevel > DynamicTutorialManager.Instance.AutoZoomTo)
                {
                    DynamicTutorialManager.Instance.AutoZoom = false;
                }
            }

            if (DynamicTutorialManager.Instance.AutoFlip)
            {
                // Auto-flip starts a flip the way a tap does, but does not count it, disable the
                // HUD buttons or play the flip sound.
                DynamicTutorialManager.Instance.AutoFlip = false;
                isFingerRelease = false;
                isFlipping = true;
                isFlippingDone = false;
                currentFlipAngle = 0f;

                // For beamable objects
                beamOnFlipBodies.Clear();
                GameObject[] objectsList = GameObject.FindGameObjectsWithTag("PausePhysicsOnFlip");

                for (int i = 0; i < objectsList.Length; i++)
                {
                    if (objectsList[i].rigidbody)
                    {
                        BeamableObjectInfo objectInfo;
                        objectInfo.body = objectsList[i].rigidbody;
                        objectInfo.position = objectsList[i].rigidbody.position;
                        objectInfo.rotation = objectsList[i].rigidbody.rotation;
                        beamOnFlipBodies.Add(objectInfo);
                    }
                }
            }
        }

        // Called on every frame that gets past the early returns, so the zoom is compared between
        // consecutive frames of that kind.
        PlayZoomSfx();
    }


    /// <summary>
    /// Target x and y blend from the world centre toward the player by m_MoveRatio = 1 - (zoom -
    /// min) / (max - min). With bounds 4.5 and 11, zoom 4.5 gives 1 (over the player), 7.75 gives
    /// 0.5 (halfway), and 11 or more gives 0 or less (over the world centre); lower zooms are
    /// capped at 1. camPos then moves a tenth of the way to that target, and m_RotationPoint takes
    /// its x and y.
    /// </summary>
    void MakePlayerVisible()
    {
        m_WorldCenterPos.x = worldCenterPointTr.position.x;
        m_WorldCenterPos.y = worldCenterPointTr.position.y;
        m_WorldCenterPos.z = camPos.z;
        // cam.position is set to the world centre here, and each caller overwrites it after this
        // method returns.
        cam.position = m_WorldCenterPos;

        m_CameraInWorldPos = m_WorldCenterPos;
        m_CameraInWorldPos.z = camPos.z;
        m_PlayerCenterPos = player.position;

        m_MoveRatio = 1f - ((currentZoomLevel - minZoomLevel) / (maxZoomLevel - minZoomLevel));

        if (m_MoveRatio > 1f)
        {
            m_MoveRatio = 1f;
        }
        if (m_MoveRatio > 0f)
        {
            m_PlayerMiddleDiff = m_PlayerCenterPos - m_WorldCenterPos;
            m_PlayerMiddleDiff.z = 0f;
            m_CameraInWorldPos += m_PlayerMiddleDiff * m_MoveRatio;
        }

        // This tenth-of-the-way step closes about 65% of the gap after 10 calls (1 - 0.9^10) and
        // about 88% after 20.
        camPos += ((m_CameraInWorldPos - camPos) / 10f);
        m_RotationPoint = camPos;
        m_RotationPoint.z = 0f;
    }

    // Used only for tutorial
    void rotateTo()
    {
        // Called by iTween as the tutorial rotation's oncomplete message, and reports 1 to the
        // tutorial manager.
        DynamicTutorialManager.Instance.receiveMessage(1);
    }

    void PrepareToStart()
    {
        // Freezes game time; FixedUpdate stops while timeScale is 0, but LateUpdate keeps running
        // and can call OnStart.
        Time.timeScale = 0f;
    }

    void OnStart()
    {
        // Resumes time and sets the zoom to initialZoomLevel clamped to the bounds, e.g. 5 stays 5
        // between 4.5 and 11, while 3 would become 4.5.
        Time.timeScale = 1f;
        waitBeforeStart = false;
				currentZoomLevel = Mathf.Clamp(initialZoomLevel, minZoomLevel, maxZoomLevel);
        SetFernPosition();
    }
    
    public static CameraController Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Keeps the zoom sound playing while the zoom changes from frame to frame: it starts on the
    /// first changed frame and stops on the first frame with an exactly equal value. A 10-frame
    /// pinch plays the sound once and stops it on the frame after the pinch ends.
    /// </summary>
    private void PlayZoomSfx()
    {
        if(currentZoomLevel != m_PreviousZoomLevel)
        {
            if(!m_ZoomSfxAtPlay)
            {
                if(m_AudioManager)
                {
                    m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.Zoom);
                }
                m_ZoomSfxAtPlay = true;
            }
        }
        else if(m_ZoomSfxAtPlay)
        {
            if(m_AudioManager)
            {
                m_AudioManager.StopSFX_2D(FabricManagerExt.SoundEvent.Zoom);
            }
            m_ZoomSfxAtPlay = false;
        }
        m_PreviousZoomLevel = currentZoomLevel;
    }

    private void SetAudioListener()
    {
        // Adds a new AudioListener to the main camera and hands it to the audio manager to switch
        // to.
        var listenerComponent = m_MainCamera.gameObject.AddComponent<AudioListener>();
        m_AudioManager.SwitchAudioListener(listenerComponent);
    }

    // Multiple variables
    bool rotateClockwise;

    private Transform ferns;
    private float currentDist;

    // Inertia
    float rotationAngleInertia;

    public GameObject worldCenterPoint;
    private Transform worldCenterPointTr;

    // Middle of the screen
    private Vector3 m_RotationPoint;

    private int m_StartafterDone = 0;

    private bool waitBeforeStart = false;
    
    private bool m_RotateFromStart = false;
    private bool m_RotateThisFrame = false;

int flipCount;
    bool flipOnce;
    bool isFlipping;
    bool isPostFlipping;
    /// <summary>
    /// Degrees turned so far in the current flip, from 0 to just past 180.
    /// </summary>
    float currentFlipAngle;
    float postFlipTimer;
    bool isStart;
    [HideInInspector]
    public float currentZoomLevel;
    [HideInInspector]
    public bool isFlipped;
    ArrayList beamOnFlipBodies;
    Transform trans;
    GameObject[] objectsList;
    float posOldX = 0f;
    float posOldY = 0f;

    // For controls (bellow)
    private float PCSens;

    private float targetZoomLevel;      // Target zoom level, without it, the zoom in/out too fast

    /// <summary>
    /// Set once the opening zoom ease has reached its target; after that FixedUpdate no longer
    /// eases the zoom.
    /// </summary>
    private bool bTargetAchieve; // Wait it's target to accept new inputs

    FabricManagerExt m_AudioManager;
    bool m_ZoomSfxAtPlay;
    float m_PreviousZoomLevel;

    /// <summary>
    /// Pixel rectangle built on LateUpdate's first call; touches inside it do not start play.
    /// </summary>
    Rect oPauseRect;
    bool bInit = false;

    Vector3 mReplaceEulerAngle = Vector3.zero;

    Vector3 mActualEulerAngle;

    bool mAngularFlipInverse = false;   // If the final Euler value is inversed from the real angle orientation between X and Z axis

    /// <summary>
    /// Roll change in degrees per fixed step for tilt-mode snapping: 25 degrees per second at 0.02
    /// s steps, so a roll of 45 takes 90 steps (1.8 s) to reach 0.
    /// </summary>
    float mReplacementSpeed = 0.5f;
    private Vector3 acc;

    /// <summary>
    /// Camera position shared by MakePlayerVisible and the placement code: MakePlayerVisible
    /// smooths its x and y, then callers set z and copy it to cam.position.
    /// </summary>
    Vector3 camPos;

    /// <summary>
    /// Current and one-frame-earlier finger positions in pixels, used with oPivo to get the drag
    /// angle.
    /// </summary>
    Vector3 oNewPos = Vector3.zero;
    Vector3 oOldPos = Vector3.zero;

    Vector3 m_WorldCenterPos;
    Vector3 m_PlayerCenterPos;
    Vector3 m_CameraInWorldPos;
    float m_MoveRatio = 0f;

    Vector3 m_PlayerMiddleDiff;
}
