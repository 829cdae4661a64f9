/*
 * Shows a localized tutorial message popup that grows in, waits, and shrinks out, scaled by frame
 * count in Update. ShowMessage stores the position and text and creates the popup. If a popup is
 * already showing, it starts the out animation and queues the new message, which the end of the
 * out state then creates. confirmMessage forwards message 1 to DynamicTutorialManager only while
 * idle. Screens narrower than 640 pixels use half scale throughout.
 */
using UnityEngine;

public class TutorialMessage : MonoBehaviour
{

	private const string mSTATE_IDLE = 	"Idle";
	private const string mSTATE_IN = 	"In";
	private const string mSTATE_OUT = 	"Out";
	
	private int nTimeElapse;
	
	/// <summary>
	/// Scale change per frame. With 12 frames it is 1/12 at full size, or 0.5/12 at half size.
	/// </summary>
	private float nIncrementPerElapse;
	private float nTimeElapseTODO = 12.0f;
	
	private Transform mRefTransform;
	private DynamicTutorialManager mCallBack;
	
	public SpriteText oDescription;
	public SpriteText oTitle;
	public UIButton oConfirm;
	
	private float mScreenX, mScreenY;
	private float mOldScreenX, mOldScreenY;
	private string mText;
	private bool mHaveConfirm;
	
	private Camera mRefTutoCamera;
	private Vector3 mScreenPos;
	private Vector3 mPopupPos;
	
	private bool mPopupShow = false;
	private bool mMessageWaiting = false;
	
	private bool bHalfSize;
	
	/// <summary>
	/// Starts null, so Update does nothing until createPopup or HideMessage sets a state.
	/// </summary>
	private string mSTATE;
	
	void Awake() {
		mPopupShow = false;
		mMessageWaiting = false;
		
		mRefTransform = transform;
		bHalfSize = false;
		
		// Screens narrower than 640 pixels get a half-size popup, and every later scale reset
		// respects that choice.
		if(Screen.width < 640) 
		{
			bHalfSize = true;
			mRefTransform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
		}
		
		if(bHalfSize)
		{
			nIncrementPerElapse = 0.5f / nTimeElapseTODO;
		}
		else 
		{
			nIncrementPerElapse = 1.0f / nTimeElapseTODO;
		}
	}
	
	void Start()
	{
		
		oTitle.Text = Language.Get("id_HelpScreen_Page11_Title");
		
		mRefTutoCamera = HUDGameScreen.Instance.mCamera;
		
		oConfirm.SetCamera(mRefTutoCamera);
		
	}
	
	void OnDestroy() {
		
		mCallBack = null;
		
		mRefTutoCamera = null;
		
	}
	
	public void ShowMessage(float oStartX, float oStartY, int nTutorialID, bool lHaveConfirm, DynamicTutorialManager lCallBack) {
		
		mCallBack = lCallBack;
		
		mScreenX = oStartX;
		mScreenY = oStartY;
		
		// The text key joins the manager's tutorial id with nTutorialID, separated by underscores.
		mText = Language.Get("id_TutorialPopup_" + DynamicTutorialManager.Instance.tutonialID() + "_" + nTutorialID.ToString());
		
		mHaveConfirm = lHaveConfirm;
		
		if(!mPopupShow) 
		{
			
			createPopup(true);
			
		} 
		else 
		{
			
			// Starts the shrink and marks the new message as waiting. The end of the out state in
			// Update then rebuilds the popup with the stored text and position.
			HideMessage();
			mMessageWaiting = true;
			
		}
		
	}
	
	public void HideMessage() {
		
		// Guards against restarting the shrink. The scale is reset to full or half so the shrink
		// always starts from full size.
		if(mSTATE != mSTATE_OUT) 
		{
			
			nTimeElapse = 0;
			mSTATE = mSTATE_OUT;
			
			if(bHalfSize) 
			{
				mRefTransform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
			}
			else 
			{
				mRefTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
			
		}
		
	}
	
	/// <summary>
	/// Configures the confirm button and text, then places the popup. setArriveState chooses a
	/// grow-in from zero scale over an immediate idle at full scale.
	/// </summary>
	private void createPopup(bool setArriveState) {
		
		if(mHaveConfirm) 
		{
			
			if(oConfirm) 
			{
				oConfirm.enabled = true;
			}
			
		}
		else 
		{
			
			if(oConfirm) 
			{
				oConfirm.enabled = false;
			
			}
			
		}
		
		if(oDescription) 
		{
			oDescription.Text = mText;
		}
		
		mScreenPos = new Vector3();
		
		// Example: (50, 20) on an 800x600 screen gives pixel (400, 480), which is 20 percent down
		// from the top.
		mScreenPos.x = Screen.width * mScreenX / 100.0f;
		mScreenPos.y = (100.0f - mScreenY) * Screen.height / 100.0f;
		
		mOldScreenX = mScreenX;
		mOldScreenY = mScreenY;
		
		mPopupPos = mRefTutoCamera.ScreenToWorldPoint(mScreenPos);
		mPopupPos.z = 0;
		
		mRefTransform.position = mPopupPos;
		
		mPopupShow = true;
		
		if(setArriveState) 
		{
			
			nTimeElapse = 0;
			mSTATE = mSTATE_IN;
			
			mRefTransform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
			
		} 
		else 
		{
			
			nTimeElapse = 0;
			mSTATE = mSTATE_IDLE;
			
			if(bHalfSize)
			{
				mRefTransform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
			}
			else 
			{
				mRefTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
		
	}
	
	void Update()
	{
		
		switch(mSTATE) 
		{
			
		case mSTATE_IN: {
			
			// The comparison uses the old count and the scale uses the new one. Frames 1 to 12
			// scale from 1/12 up to 12/12, and frame 13 snaps to full size and switches to Idle.
			if(nTimeElapse++ < nTimeElapseTODO) 
			{
				
				mRefTransform.localScale = new Vector3(nIncrementPerElapse * nTimeElapse, nIncrementPerElapse * nTimeElapse, 1.0f);
				
			} 
			else 
			{
				
				if(bHalfSize)
				{
					mRefTransform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
				}
				else 
				{
					mRefTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
				
				mSTATE = mSTATE_IDLE;
				
			}
			
		} break;
			
		case mSTATE_OUT: {
			
			if(nTimeElapse++ < nTimeElapseTODO) 
			{
				
				if(bHalfSize)
				{
					mRefTransform.localScale = new Vector3(0.5f - (nIncrementPerElapse * nTimeElapse), 0.5f - (nIncrementPerElapse * nTimeElapse), 1.0f);
				}
				else 
				{
					// Shrinks by the same step, reaching zero scale on frame 12.
					mRefTransform.localScale = new Vector3(1.0f - (nIncrementPerElapse * nTimeElapse), 1.0f - (nIncrementPerElapse * nTimeElapse), 1.0f);
				}
				
			} 
			else 
			{
				
				// The scale goes back to full before the popup is parked 2000 units left, so the
				// next createPopup starts clean.
				if(bHalfSize)
				{
					mRefTransform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
				}
				else 
				{
					mRefTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
				
				mRefTransform.position = Vector3.left * 2000f;
				
				mPopupShow = false;
				
				if(mMessageWaiting) 
				{
					
					mMessageWaiting = false;
					
					createPopup(true);
					
				}
				
				if(!DynamicTutorialManager.Instance.tutorialActive())
				{
					
					Destroy(this.gameObject);
					
				}
				
			}
			
		} break;
			
		}
		
	}
	
	public void confirmMessage() {
		
		// Taps during the grow or shrink are ignored. Only a fully shown message reports
		// confirmation.
		if(mSTATE == mSTATE_IDLE) 
		{
			
			mCallBack.receiveMessage(1);
			
		}
		
	}
	
}
