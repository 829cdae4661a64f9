using UnityEngine;
using System.Collections.Generic;

public class DynamicTutorialManager : MonoBehaviour
{
	// Actions to execute
	public const int nACTION_WAIT_TIME					= 1;
	/// <summary>
	/// These values are stored in Instruction.nType, so changing one breaks any sequence built with
	/// the old number.
	/// </summary>
	public const int nACTION_WAIT_CALL					= 2;

	public const int nACTION_SHOW_TEXT					= 3;
	public const int nACTION_SHOW_BUBBLE				= 4;
	public const int nACTION_SHOW_ARROW_1				= 5;
	public const int nACTION_SHOW_ARROW_2				= 6;
	public const int nACTION_SHOW_ARROW_TILT			= 7;
	public const int nACTION_SHOW_ARROW_MOTION_TILT		= 8;

	public const int nACTION_HIDE_TEXT					= 9;
	public const int nACTION_HIDE_BUBBLE				= 10;
	public const int nACTION_HIDE_ARROW_1				= 11;
	public const int nACTION_HIDE_ARROW_2				= 12;
	public const int nACTION_HIDE_ARROW_TILT			= 13;
	public const int nACTION_HIDE_ARROW_MOTION_TILT		= 14;

	public const int nACTION_SET_PERMISSION				= 15;

	public const int nACTION_ROTATE_TO					= 16;
	public const int nACTION_FLIP						= 17;
	public const int nACTION_ZOOM						= 18;

	public const int nACTION_SET_CONTROL_FINGER			= 19;
	public const int nACTION_SET_CONTROL_MOTION			= 20;

	public const int nACTION_OPEN_OPTION				= 21;
	public const int nACTION_SHOW_IDOL					= 22;
	public const int nACTION_SHOW_TUTORIAL_BUBBLE		= 23;

	public const int nACTION_COMPLETE					= 24;

	// Singleton
	private static DynamicTutorialManager instance;

	// Private var
	private bool						mTutorialActive;			// Is TUTORIAL active
	private List<Instruction>			oSequence;					// Instruction Sequence
	private TutorialSequencer			oTutoSequence;				// Tutorial Sequence object
	private int							nSequenceAt;				// Index to next Instruction in sequence
	private int							nTutorialActive;			// Actual Tutorial
	private bool						paused;

	private GameObject					mTutoMessage;				// Message instance
	private TutorialMessage				oTutoMessage;				// Message Script
	private GameObject					mTutoBubble;				// Bubble Message instance
	private TutorialMessage				oTutoBubble;				// Bubble Message Script
	private GameObject					mTutoArrow_1;				// Arrow1 instance
	private TutorialArrow				oTutoArrow_1;				// Arrow 1 Script
	private GameObject					mTutoArrow_2;				// Arrow2 instance
	private TutorialArrow				oTutoArrow_2;				// Arrow 2 Script
	
	private GameObject					mSkipbtn;					// Skip btnn instance

	private GameObject					mTutoTitlArrow;				// Arrow4 instance
	private TutorialFingerArrow			oTutoTitlArrow;				// Arrow 4 Script
	private GameObject					mTutoMotionTitlArrow;		// Arrow5 instance
	private TutorialTiltArrow			oTutoMotionTitlArrow;		// Arrow 5 Script

	private	int							nWaitTime_ToDo;				// Time To Wait (Zero if no waiting
	private	int							nWaitTime;					// Time Waited

	private int							nMessageWaiting;			// Message to wait


	private bool						bCanFlip;
	private bool						bCanZoom;
	private bool						bCanRotate;

	private bool						bCanCollectKey;
	private bool						bCanCollectGem;
	private bool						bCanCollectRelic;
	private bool						bCanCollectPickAxe;

	private bool						bCanFall;

	// Commands for Main game logic
	private bool						bAutoRotate;
	private float						mAutoRotateTo;
	private float						mAutoRotateDuration;
	private bool						bAutoZoom;
	private float						mAutoZoomTo;
	private float						mAutoZoomDuration;
	private bool						bAutoFlip;


	public static DynamicTutorialManager Instance
	{
		get { return instance; }
	}

	public bool AutoRotate
	{
		get { return bAutoRotate; }
		set { bAutoRotate = value; }
	}

	public float AutoRotateTo
	{
		get { return mAutoRotateTo; }
		set { mAutoRotateTo = value; }
	}

	public float AutoRotateDuration
	{
		get { return mAutoRotateDuration; }
		set { mAutoRotateDuration = value; }
	}

	public bool AutoZoom
	{
		get { return bAutoZoom; }
		set { bAutoZoom = value; }
	}

	public float AutoZoomTo
	{
		get { return mAutoZoomTo; }
		set { mAutoZoomTo = value; }
	}

	public float AutoZoomDuration
	{
		get { return mAutoZoomDuration; }
		set { mAutoZoomDuration = value; }
	}

	public bool AutoFlip
	{
		get { return bAutoFlip; }
		set { bAutoFlip = value; }
	}

	/// <summary>
	/// Each new instance replaces the static reference, so only the latest one is reached through
	/// Instance.
	/// </summary>
	void Awake ()
	{                                                          
		instance = this;

		// Install Sequencer Object
		oTutoSequence = gameObject.AddComponent<TutorialSequencer>();

		// Default
		mTutorialActive = false;
		paused = false;
	}

	/// <summary>
	/// Tutorial waits count frames, not seconds, so their real length follows the frame rate.
	/// </summary>
	void Update()
	{
		// If Tutorial is active and not on Pause
		if (mTutorialActive && !paused)
		{
			// Wait for something?
			if(nWaitTime_ToDo != 0)
			{
				// Three times faster for tutorial time wait
				nWaitTime++;
				// Each frame adds 3 ticks, so a wait runs at a third of its tick count in frames.
				nWaitTime++;
				nWaitTime++;

				// Waited time enough? Continue
				if(nWaitTime>nWaitTime_ToDo)
				{
					// Both counters are cleared before PlaySequence, because the next instruction
					// may be another wait that sets them again.
					nWaitTime_ToDo = 0;
					nWaitTime = 0;
					PlaySequence();
				}
			}
		}
	}

	// Continue On Event Message
	public void receiveMessage(int nNewMessage)
	{
		// Tutorial Running AND Message is waiting AND Message is the same
		if(mTutorialActive && nMessageWaiting!=0 && nMessageWaiting==nNewMessage)
		{
			// Cleared before PlaySequence so a repeated message cannot advance the sequence twice.
			nMessageWaiting = 0;
			PlaySequence();
		}
	}

	// On Idol Tutorial Load
	public void ShowTutorial (GameMaster.TutorialType nTutoType)
	{
		// Idol is a Tutorial ?
		if(nTutoType!=GameMaster.TutorialType.Tuto_None)
		{
			// Create Sequence
			oSequence = oTutoSequence.SetSequence(nTutoType);

			// A sequence must hold at least two instructions to start; shorter ones leave the
			// tutorial inactive.
			if (oSequence.Count > 1)
			{
				// Reset Params
				nMessageWaiting = 0;
				nWaitTime = 0;
				nWaitTime_ToDo = 0;

				// Set Sequence Position
				nSequenceAt = 0;
				// Stored as the enum value; tutonialID reports it plus one.
				nTutorialActive =(int) nTutoType;

				// Activate Tutorial
				mTutorialActive = true;

				// Lock HiXS Control permissions
				LockPermission();

				// Create Tools
				createTools();

				// Go Sequence
				PlaySequence();
			}
			else
			{
				// No SEQUENCE Allocated
				// Desactivate Tutorial
				mTutorialActive = false;
			}
		}
		else
		{
			// Desactivate Tutorial
			mTutorialActive = false;
		}
	}

	// Go out of Tutorial prematurely
	public void ResetTutorialActivity()
	{
		// Was Tutorial Active ?
		if(mTutorialActive)
		{
			// Desactivate Tutorial
			mTutorialActive = false;

			// Destroy Tools
			destroyTools();

			// Lock Permissions
			LockPermission();
		}
	}

	// Change permission
	private void	SetPermission(int nPermission, bool bPermission)
	{
		// The numbers match mPermissionType in Instruction, set with the SET_PERMISSION step; 1 to
		// 3 are camera controls, 4 and 6 to 8 are pickups, 5 is falling.
		switch (nPermission)
		{
		case EnumTutorialCall.SET_CAN_FLIP: // Flip
			bCanFlip = bPermission;
			break;
		case EnumTutorialCall.SET_CAN_ZOOM: // Zoom
			bCanZoom = bPermission;
			break;
		case EnumTutorialCall.SET_CAN_ROTATE: // Rotate
			bCanRotate = bPermission;
			break;
		case EnumTutorialCall.SET_CAN_COLLECT_KEY: // Key
			bCanCollectKey = bPermission;
			break;
		case EnumTutorialCall.SET_CAN_COLLECT_GEM: // Gem
			bCanCollectGem = bPermission;
			break;
		case EnumTutorialCall.SET_CAN_COLLECT_RELIC: // Relic
			bCanCollectRelic = bPermission;
			break;
		case EnumTutorialCall.SET_CAN_COLLECT_PICKAXE: // Collect
			bCanCollectPickAxe = bPermission;
			break;
		case EnumTutorialCall.SET_CAN_FALL: // Fall
			bCanFall = bPermission;
			break;
		}
	}

	// DeLock all permissions
	private void	DelockPermission()
	{
		// Activate Control Permissions
		bCanFlip = true;
		bCanZoom = true;
		bCanRotate = true; 

		bCanCollectKey = true;
		bCanCollectGem = true;
		bCanCollectRelic = true;
		bCanCollectPickAxe = true; 
	
		// Activate Fall Permission
		bCanFall = true; 
	}

	// Lock all permissions
	private void	LockPermission()
	{
		// Deactivate Control Permissions
		bCanFlip = false;
		bCanZoom = false;
		bCanRotate = false; 

		bCanCollectKey = false;
		bCanCollectGem = false;
		bCanCollectRelic = false;
		bCanCollectPickAxe = false;
	
		// Deactivate Fall Permission
		bCanFall = false; 
	}


	// Play instruction at nSequenceAt
	private void PlaySequence()
	{
		// There is instructions Left?
		if(nSequenceAt<oSequence.Count)
		{
			// Get Actual Instruction
			Instruction oInst = oSequence[nSequenceAt];

			// Choose action type
			switch(oInst.nType)
			{
			// Wait steps advance the index but do not recurse; playback resumes from Update once
			// the time has passed.
			case nACTION_WAIT_TIME: // Set Time to Wait
				nWaitTime_ToDo = oInst.nTimeToWait;
				nWaitTime = 0;
				nSequenceAt++;
				break;

			// Like a time wait, this stops the chain until receiveMessage gets the matching value.
			case nACTION_WAIT_CALL: // Set message to wait calling to go
				nMessageWaiting = oInst.nMessage;
				nSequenceAt++;
			break;

			// Every display and command step recurses right away, so a run of them plays in one
			// frame up to the next wait or COMPLETE.
			case nACTION_SHOW_TEXT: // Show text message with native message
				showMessage(oInst.nPos_X, oInst.nPos_Y, oInst.nID, (oInst.bNextEnable));
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_SHOW_BUBBLE: // Show text message with native message in Bubble
				showMessageBubble(oInst.nPos_X, oInst.nPos_Y, oInst.nID, (oInst.bNextEnable));
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_SHOW_ARROW_1: // Show Arrow top to right
				showArrow(oInst.nStartX, oInst.nStartY ,oInst.nFinalX ,oInst.nFinalY ,oInst.nTimeCount, oInst.bIsActive, 1);
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_SHOW_ARROW_2: // Show Arrow left to top
				showArrow(oInst.nStartX, oInst.nStartY ,oInst.nFinalX ,oInst.nFinalY ,oInst.nTimeCount, oInst.bIsActive, 2);
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_HIDE_TEXT: // Hide text message
				hideMessage();
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_HIDE_BUBBLE: // Hide bubble message
				hideMessageBubble();
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_HIDE_ARROW_1: // Hide Arrow1
				hideArrow(1);
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_HIDE_ARROW_2: // Hide Arrow2
				hideArrow(2);
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_SHOW_ARROW_TILT: // Show Arrow - Tilt Control
				showArrowTilt(oInst.nStartX, oInst.nStartY, oInst.nRotation, oInst.bIsFlip);
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_HIDE_ARROW_TILT: // Hide Arrow - Tilt Control
				hideArrowTilt();
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_SHOW_ARROW_MOTION_TILT: // Show Arrow - TiltMotion Control
				showArrowMotionTilt();
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_HIDE_ARROW_MOTION_TILT: // Hide Arrow - TiltMotion Control
				hideArrowMotionTilt();
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_ROTATE_TO: // Set hixs to rotate
				bAutoRotate = true;
				mAutoRotateTo = oInst.mMoveTo;
				mAutoRotateDuration = oInst.mTimeTo;
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_ZOOM: // Set hixs to zoom
				bAutoZoom = true;
				mAutoZoomTo = oInst.mZoomTo;
				mAutoZoomDuration = oInst.mTimeTo;
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_FLIP: // Set hixs to flip
				bAutoFlip = true;
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_SET_CONTROL_FINGER: // Set Control to finger
				CameraController.Instance.changeCameraControl(CameraController.EControllerType.eControllerTypeFinger);
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_SET_CONTROL_MOTION: // Set Control to motion
				CameraController.Instance.changeCameraControl(CameraController.EControllerType.eControllerTypeAccelerometer);
				nSequenceAt++;
				PlaySequence();
				break;

	        case nACTION_OPEN_OPTION:  // Skip Option activation
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_SHOW_TUTORIAL_BUBBLE:  // Skip Option activation
					nSequenceAt++;
					PlaySequence();
					break;

			case nACTION_SET_PERMISSION: // Set permissions
				// Type 0 sets or clears all permissions at once; 1 to 8 map to single permissions
				// in SetPermission, and any other value changes nothing.
				switch(oInst.mPermissionType)
				{
				case 0:
					if(oInst.mPermissionBool)
					{
						DelockPermission();
					}
					else
					{
						LockPermission();
					}
					break;
				case EnumTutorialCall.SET_CAN_ROTATE:
					SetPermission(EnumTutorialCall.SET_CAN_ROTATE, oInst.mPermissionBool);
					break;
				case EnumTutorialCall.SET_CAN_ZOOM:
					SetPermission(EnumTutorialCall.SET_CAN_ZOOM, oInst.mPermissionBool);
					break;
				case EnumTutorialCall.SET_CAN_FLIP:
					SetPermission(EnumTutorialCall.SET_CAN_FLIP, oInst.mPermissionBool);
					break;
				case EnumTutorialCall.SET_CAN_COLLECT_GEM:
					SetPermission(EnumTutorialCall.SET_CAN_COLLECT_GEM, oInst.mPermissionBool);
					break;
				case EnumTutorialCall.SET_CAN_FALL:
					SetPermission(EnumTutorialCall.SET_CAN_FALL, oInst.mPermissionBool);
					break;
				case EnumTutorialCall.SET_CAN_COLLECT_KEY:
					SetPermission(EnumTutorialCall.SET_CAN_COLLECT_KEY, oInst.mPermissionBool);
					break;
				case EnumTutorialCall.SET_CAN_COLLECT_RELIC:
					SetPermission(EnumTutorialCall.SET_CAN_COLLECT_RELIC, oInst.mPermissionBool);
					break;
				case EnumTutorialCall.SET_CAN_COLLECT_PICKAXE:
					SetPermission(EnumTutorialCall.SET_CAN_COLLECT_PICKAXE, oInst.mPermissionBool);
					break;
				}
				nSequenceAt++;
				PlaySequence();
				break;

			case nACTION_SHOW_IDOL: // Show first idol
				GameMaster.Instance.ShowFirstIdol();
				nSequenceAt++;
				PlaySequence();
				break;

			// The index is not advanced here, since sequenceDone ends the tutorial and no further
			// step should play.
			case nACTION_COMPLETE: // Tutorial complete
				sequenceDone();
				break;

			}// End of Switch


		}// End of Sequence

	}



	// SKIP BTN - CALL OPTION
	public void doSkip()
	{
		// SKIP
		sequenceDone();

		// PlaySound Btn CLick
		PlayBtnSnd();
	}

	// Play Btn Select sound
	private void PlayBtnSnd()
	{
	}


	// BEFORE LEVEL IS SUBMITED
	public void endLevel()
	{
	}


	// End of Tutorial
	private void sequenceDone()
	{
		// Desactivate Tutorial
		mTutorialActive = false;

		// Destroy Tools
		destroyTools();

		// Lock Permissions
		LockPermission();
	}



	/// <summary>
	/// The static reference is cleared so callers of Instance see null rather than a destroyed
	/// object.
	/// </summary>
	private void OnDestroy()
	{
		// Destroy Tools
		destroyTools();

		instance = null;
		oSequence = null;
		oTutoSequence = null;
	}


	//---------------------------
	// SCREENS TOOLS CODE
	//----------------------------
	// TEXT ON SCREEN
	private void showMessage(float oStartX, float oStartY, int nTutorialID, bool nHaveConfirm)
	{
		// Show Mesage
		oTutoMessage.ShowMessage(oStartX, oStartY, nTutorialID,  nHaveConfirm, this);
	}

	// TEXT OFF
	private void hideMessage()
	{
		// Hide Mesage
		oTutoMessage.HideMessage();
	}


	//BUBBLE ON THE SIDE
	private void showMessageBubble(float oStartX, float oStartY, int nTutorialID, bool nHaveConfirm)
	{
		// Show Mesage in Bubble
		oTutoBubble.ShowMessage(oStartX, oStartY, nTutorialID,  nHaveConfirm, this);
	}

	// BUBBLE OFF
	private void hideMessageBubble()
	{
		// Hide Mesage in Bubble
		oTutoBubble.HideMessage();
	}


	// Show Arrow
	private void showArrow(float oStartX, float oStartY, float oEndX, float oEndY, float nTimeLapse, bool nIsActive, int l_arrow)
	{
		// Any arrow number other than 1 or 2 shows nothing.
		switch (l_arrow) {
		case 1:
			// Show Arrow
			oTutoArrow_1.ShowArrow(oStartX, oStartY ,oEndX , oEndY , nTimeLapse, nIsActive, this);
			break;
		
		case 2:
			// Show Arrow
			oTutoArrow_2.ShowArrow(oStartX, oStartY ,oEndX , oEndY , nTimeLapse, nIsActive, this);
			break;
		}
	}

	// Remove Arrow
	private void hideArrow(int l_arrow)
	{
		switch (l_arrow) {
		case 1:
			// Hide Arrow
			oTutoArrow_1.HideArrow(false);
			break;
		
		case 2:
			// Hide Arrow
			oTutoArrow_2.HideArrow(false);
			break;
		}
	}

	// Comman Data to visual comands

	// Show Arrow - Tilt
	private void showArrowTilt(float oStartX, float oStartY, float nRotation, bool bIsFlip)
	{
		// Show Arrow
		oTutoTitlArrow.ShowArrow(oStartX, oStartY, nRotation, bIsFlip);
	}

	// Remove Arrow
	private void hideArrowTilt()
	{
		// Hide Arrow
		oTutoTitlArrow.HideArrow(false);
	}

	// Show Arrow+Tilt
	private void showArrowMotionTilt()
	{
		// Show Arrow
		oTutoMotionTitlArrow.ShowArrow();
	}

	// Remove Arrow+Tilt
	private void hideArrowMotionTilt()
	{
		// Hide Arrow
		oTutoMotionTitlArrow.HideArrow(false);
	}


	// CReate Tools
	private void createTools()
	{
		// Summon Screens
		// creates bubble screen
		mTutoBubble = (GameObject)Instantiate(Resources.Load("Prefabs/Tuto_DigBubble"), Vector3.left*1500, Quaternion.identity);
		// All tools are spawned 1500 units to the left, out of view, until a show step moves them
		// into place.
		mTutoMessage = (GameObject)Instantiate(Resources.Load("Prefabs/Tuto_Message"), Vector3.left*1500, Quaternion.identity);
		mTutoArrow_1 = (GameObject)Instantiate(Resources.Load("Prefabs/Tuto_Arrow"), Vector3.left*1500, Quaternion.identity);
		// Both arrows come from the same prefab; only arrow 2 is turned by reverseSide below.
		mTutoArrow_2 = (GameObject)Instantiate(Resources.Load("Prefabs/Tuto_Arrow"), Vector3.left*1500, Quaternion.identity);
		
		// Create Finger Arrow, Tilt Arrow
		mTutoTitlArrow = (GameObject)Instantiate(Resources.Load("Prefabs/Tuto_FingerArrow"), Vector3.left*1500, Quaternion.identity);
		mTutoMotionTitlArrow = (GameObject)Instantiate(Resources.Load("Prefabs/Tuto_Tilt"), Vector3.left*1500, Quaternion.identity);
		
		// Point To Prefabs
		oTutoBubble = mTutoBubble.GetComponent<TutorialMessage>();
		oTutoMessage = mTutoMessage.GetComponent<TutorialMessage>();
		oTutoArrow_1 = mTutoArrow_1.GetComponent<TutorialArrow>();
		oTutoArrow_2 = mTutoArrow_2.GetComponent<TutorialArrow>();
		// Must run after GetComponent, since it acts on the arrow 2 script.
		oTutoArrow_2.reverseSide();
		oTutoTitlArrow = mTutoTitlArrow.GetComponent<TutorialFingerArrow>();
		oTutoMotionTitlArrow = mTutoMotionTitlArrow.GetComponent<TutorialTiltArrow>();
	}

	// Destroy Tools
	private void destroyTools()
	{
	    // Tools are hidden here rather than destroyed; only the skip button object is destroyed.
	    if (mSkipbtn)
        {
            Destroy(mSkipbtn);
        }

	 	if(oTutoMessage)
		{
				oTutoMessage.HideMessage();
		}

		if(oTutoBubble)
		{
				oTutoBubble.HideMessage();
		}
		
		if(oTutoArrow_1)
		{
				oTutoArrow_1.HideArrow(false);
		}
		
		if(oTutoArrow_2)
		{
				oTutoArrow_2.HideArrow(false);
		}
		
		if(oTutoTitlArrow)
		{
				oTutoTitlArrow.HideArrow(false);
		}

		if(oTutoMotionTitlArrow)
		{
				oTutoMotionTitlArrow.HideArrow(false);
		}

		// Clean Pointers
		oTutoMessage = null;
		oTutoBubble = null;
		oTutoArrow_1 = null;
		oTutoArrow_2 = null;
		oTutoTitlArrow = null;
		oTutoMotionTitlArrow = null;
		
		mSkipbtn = null;
	}


	// is Tutorial Active
	public bool	tutorialActive()
	{
		return mTutorialActive;
	}

	// Get arrow
	public GameObject tutorialArrow_1()
	{
		// Get Arrow Image
		return oTutoArrow_1.gameObject;
	}

	// Which Tutorial ID
	public int tutonialID()
	{
		// One-based: the enum value plus one, so a tutorial stored as 0 reports 1.
		return nTutorialActive + 1;
	}

	// Check Controls Permissions
	public bool canFlip()
	{
		// With no tutorial running, every check allows the action; stored permissions only count
		// while a tutorial is active.
		if(bCanFlip || !mTutorialActive)
		{ 
			return true;
		}
		return false;
	}

	public bool	canCollectKey()
	{
		if(bCanCollectKey || !mTutorialActive)
		{ 
			return true;
		}
		return false;
	}

	public bool	canCollectGem()
	{
		if(bCanCollectGem || !mTutorialActive)
		{ 
			return true;
		}
		return false;
	}

	public bool	canCollectRelic()
	{
		if(bCanCollectRelic || !mTutorialActive)
		{ 
			return true;
		}
		return false;
	}

	public bool	canCollectPickAxe()
	{
		if(bCanCollectPickAxe || !mTutorialActive)
		{ 
			return true;
		}
		return false;
	}

	public bool canRotate()
	{
		if(bCanRotate || !mTutorialActive)
		{ 
			return true;
		}
		return false;
	}

	public bool canZoom()
	{
		if(bCanZoom || !mTutorialActive)
		{ 
			return true;
		}	
		return false;
	}

	public bool canFall()
	{
		if(bCanFall || !mTutorialActive)
		{ 
			return true;
		}
		
		return false;
	}
}


/// <summary>
/// One tutorial step; which fields are set depends on nType, the others keep their defaults.
/// </summary>
public class Instruction
{
	public int nType;						// Instruction type
	public int nID;							// ID Translate
	public bool bNextEnable;				// Next is Possible before Action
	
	// Message Fields
	public float nPos_X;					// Screen X Position
	public float nPos_Y;					// Screen Y Position
	
	
	public int nMessage;					// GameController Msg
	/// <summary>
	/// Counted by Update at 3 ticks per frame.
	/// </summary>
	public int nTimeToWait;					// Time to wait in Super-Ticks

	// Arrow positions
	public float nStartX; 					// Start screen Vector
	public float nFinalX;					// Final screen Vector
	public float nStartY; 					// Start screen Vector
	public float nFinalY;					// Final screen Vector

	public float nTimeCount;				// Time between Start and Final
	public bool bIsActive;					// If Active, Disappears Visually when anyone Clicks
	public float nRotation;					// In Degree
	public bool bIsFlip;					// Flip arrow normal


	// Comands for Tutorial Changes on Main Loop
	public int mMoveTo;					// For Rotate camera
	/// <summary>
	/// Shared by rotate and zoom steps, each of which sets it from its second parameter.
	/// </summary>
	public int mTimeTo;					// For Rotate camera and Zoom camera

	public int mZoomTo;					// For Zoom camera

	public int mPermissionType;						// Set of Permissions
	public bool mPermissionBool;					// Set of Permissions

	// Init empty Instruction
	public Instruction()
	{
	}
	
	// Rules for each instruction type
	public void setParam(int pType, float param1, float param2, float param3, float param4, float param5, float param6)
	{
		// Instruction Type
		nType = pType;

		// Process by type
		switch(nType)
		{
		case DynamicTutorialManager.nACTION_SHOW_TEXT:   		// Show text message with native message
		case DynamicTutorialManager.nACTION_SHOW_BUBBLE:  		// Show text message with native message in Bubble
			nID = (int)param1;
			// Only exactly 0 disables the next button; any other value enables it.
			if(param2 == 0)
			{
				bNextEnable = false;
			}
			else
			{
				bNextEnable = true;
			}
			nPos_X = param3;
			nPos_Y = param4;
			break;

		case DynamicTutorialManager.nACTION_WAIT_CALL: // Wait till a call occurs
			nMessage = (int)param1;
		break;

		case DynamicTutorialManager.nACTION_WAIT_TIME: // Wait some ticks
			// Truncated to whole ticks; 0 makes Update skip waiting, so the sequence then stalls
			// until another call resumes it.
			nTimeToWait = (int)param1;
			break;


		case DynamicTutorialManager.nACTION_SHOW_ARROW_1:   			// Show Arrow top to right
		case DynamicTutorialManager.nACTION_SHOW_ARROW_2: 			// Show Arrow left to top

			// Same Arrow params
			nStartX = param1;
			nStartY = param2;
			nFinalX = param3;
			nFinalY = param4;
			nTimeCount = param5;								// Amount of time to clear message
			if(param6 == 0)
			{
				bIsActive =false;
			}
			else
			{
				bIsActive = true;
			}

			break;
			
		case DynamicTutorialManager.nACTION_SHOW_ARROW_TILT: // Show Arrow - Tilt Control
			nStartX = param1;
			nStartY = param2;
			nRotation = param3;
			if(param4 == 0)
			{
				bIsFlip =false;
			}
			else
			{
				bIsFlip = true;
			}
			break;

		// Flip needs no parameters, so none are stored.
		case DynamicTutorialManager.nACTION_FLIP: // Set hixs to flip
			break;

		case DynamicTutorialManager.nACTION_ROTATE_TO: // Set hixs to rotate
			// Angle and duration are truncated to whole numbers before the camera uses them.
			mMoveTo = (int)param1;
			mTimeTo = (int)param2;
			break;
			
		case DynamicTutorialManager.nACTION_ZOOM: // Set hixs to zoom
			mZoomTo = (int)param1;
			mTimeTo = (int)param2;
			break;

		case DynamicTutorialManager.nACTION_SET_PERMISSION: // Set permissions
			// 0 means all permissions, 1 to 8 a single one, as read in PlaySequence.
			mPermissionType = (int)param1;
			if(param2 == 0)
			{
				mPermissionBool = false;
			}
			else
			{
				mPermissionBool = true;
			}
			break;

		}
	}
}
