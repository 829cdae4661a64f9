/*
 * Shows a tutorial arrow that fades in at a start point, glides to a destination and tells
 * DynamicTutorialManager when it arrives. ShowArrow turns percentage screen coordinates into world
 * points through the HUDGameScreen camera. If the arrow is hidden, it fades in first and FadeTo
 * then starts the move; if it is already visible, it moves at once. When the move ends,
 * MoveToPosition sends message 1 to the callback. HideArrow fades alpha to zero, and FadeOut then
 * parks the object far left, destroying it if the tutorial is no longer active. One shared
 * itweenEffect table feeds every tween, so each step clears it first.
 */
using UnityEngine;
using System.Collections;

public class TutorialArrow : MonoBehaviour
{
	
	/// <summary>
	/// Depth given to both the origin and the destination, so the arrow keeps one fixed z while it
	/// moves.
	/// </summary>
	const int mZ_AXIS_ARROW = -5;
	
	private Hashtable itweenEffect = new Hashtable();
	
	private float mStartX, mStartY;
	private float mFinalX, mFinalY;
	private float mTimeLapse;
	private bool mIsActive;
	
	private DynamicTutorialManager mCallBack;
	
	public PackedSprite oPackedSprite;
	
	
	private Transform mRefTransform;
	private GameObject mRefArrow;
	
	private Camera mRefTutoCamera;
	
	/// <summary>
	/// Set only by FadeTo and cleared by FadeOut. It decides whether ShowArrow fades in first or
	/// moves right away.
	/// </summary>
	private bool bIsVisible = false;
	
	private bool bIsAtPosition = false;
	
	private Vector3 oWorldOrigin;
	private Vector3 oWorldDestination;
	private GameObject oWorldTarget = null;
	
	private Vector3 oCameraOrigin;
	private Vector3 oCameraDestination;
	
	/// <summary>
	/// Turned on only for moves longer than 5000 seconds. While it is on, Update hides the sprite
	/// while the left mouse button is held.
	/// </summary>
	private bool mHideOnMouseDown = false;
	
	private float mCamRotation;
	private float mOldCamRotation;
	
	void Awake() {
		
		mRefTransform = transform;
		// oPackedSprite must already be assigned in the inspector, because Awake reads it before
		// any other method runs.
		mRefArrow = oPackedSprite.gameObject;
		
	}
	
	void Start()
	{
		
		bIsVisible = false;
		// A forced hide runs a 0.01-second fade that ends in FadeOut. That can destroy the arrow
		// right away if no tutorial is active.
		HideArrow(true);
		
		mRefTutoCamera = HUDGameScreen.Instance.mCamera;
		
	}
	
	void Update()
	{
		
		if(mHideOnMouseDown)
		{
			if(Input.GetMouseButtonDown(0))
			{
				oPackedSprite.renderer.enabled = false;
			}
			else if(Input.GetMouseButtonUp(0))
			{
				oPackedSprite.renderer.enabled = true;
			}
		}
		
	}
	
	void OnDestroy() {
		
		mCallBack = null;
		
		mRefTutoCamera = null;
		oWorldTarget = null;
		
	}
	
	/// <summary>
	/// Coordinates are percentages of the screen, with Y measured from the top. lIsActive chooses
	/// the "Down" animation over "Idle", and lCallBack receives the arrival message.
	/// </summary>
	public void ShowArrow(float lStartX, float lStartY, float lFinalX, float lFinalY, float lTimeLapse, bool lIsActive, DynamicTutorialManager lCallBack) {
		
		mStartX = lStartX;
		mStartY = lStartY;
		 
		mFinalX = lFinalX;
		mFinalY = lFinalY;
		
		mTimeLapse = lTimeLapse;
		mIsActive = lIsActive;
		
		mCallBack = lCallBack;
		
		// When all four coordinates are zero, the arrow stays where it is and only its animation
		// changes.
		if((mStartX != 0) || (mStartY != 0) || (mFinalX != 0) || (mFinalY != 0))
		{
		
			if((mStartX != 0) && (mStartY != 0))
			{
				
				// Example: start (50, 25) on an 800x600 screen gives pixel (400, 450). Y is
				// flipped because screen pixels count up from the bottom.
				oWorldOrigin = new Vector3(mStartX * Screen.width / 100.0f, (100.0f - mStartY) * Screen.height / 100.0f, 0);
				oCameraOrigin = mRefTutoCamera.ScreenToWorldPoint(oWorldOrigin);
				
			}
			else  
			{
				
				//On est sur un TextForElement qui donne la position en coordonnées mondes
				oCameraOrigin = mRefArrow.transform.position;
				
			}
			
			// A zero final Y means the destination comes from oWorldTarget seen through the main
			// camera; both switch branches do the same thing. oWorldTarget is never assigned in
			// this class, so while it is null a zero final Y is a screen coordinate (the top edge).
			if(mFinalY != 0 || oWorldTarget == null)
			{
				
				oWorldDestination = new Vector3(mFinalX * Screen.width / 100.0f, (100.0f - mFinalY) * Screen.height / 100.0f, 0);
				oCameraDestination = mRefTutoCamera.ScreenToWorldPoint(oWorldDestination);
				
			}
			else 
			{
				
				switch(mFinalX.ToString()) 
				{
				case "1" : 	{ 
					
					oWorldDestination = Camera.main.WorldToScreenPoint(oWorldTarget.transform.position);
					oCameraDestination = mRefTutoCamera.ScreenToWorldPoint(oWorldDestination);
					
				} break;
				
				default : {
					
					oWorldDestination = Camera.main.WorldToScreenPoint(oWorldTarget.transform.position);
					oCameraDestination = mRefTutoCamera.ScreenToWorldPoint(oWorldDestination);
					
				} break;
				}
				
			}
			
			oCameraOrigin.z = mZ_AXIS_ARROW;
			oCameraDestination.z = mZ_AXIS_ARROW;
			
			// Puts the root under the camera's x and y at depth 0 before the arrow is placed at
			// the origin.
			mRefTransform.position = new Vector3(mRefTutoCamera.transform.position.x, mRefTutoCamera.transform.position.y, 0.0f);
			
			mRefArrow.transform.position = oCameraOrigin;
			
			// A hidden arrow fades to full alpha over one second, and FadeTo then starts the move.
			// A visible arrow skips the fade and moves at once.
			if(!bIsVisible)
			{
				
				itweenEffect.Clear();
				
				iTween.Stop(mRefArrow);
				
				itweenEffect.Add("alpha", 1.0f);
				itweenEffect.Add("time", 1);
				itweenEffect.Add("oncompletetarget", this.gameObject);
				// iTween calls the completion methods by name on this GameObject, so renaming
				// FadeTo, FadeOut or MoveToPosition would silently stop the chain.
				itweenEffect.Add("oncomplete", "FadeTo");
				
				iTween.FadeTo(mRefArrow, itweenEffect);
				
			}
			else 
			{
				
				oPackedSprite.renderer.enabled = true;
				
				if(mIsActive)
				{
					oPackedSprite.PlayAnim("Down");
				}
				else 
				{
					oPackedSprite.PlayAnim("Idle");
				}
				
				itweenEffect.Clear();
				
				iTween.Stop(mRefArrow);
				
				itweenEffect.Add("position", oCameraDestination);
				itweenEffect.Add("time", lTimeLapse);
				
				mHideOnMouseDown = false;
				oPackedSprite.enabled = true;
				
				if(mTimeLapse > 5000.0f) 
				{
					mHideOnMouseDown = true;
				}
				
				itweenEffect.Add("easetype",iTween.EaseType.easeInOutSine);
				itweenEffect.Add("oncompletetarget", this.gameObject);
				itweenEffect.Add("oncomplete", "MoveToPosition");
				
				iTween.MoveTo(mRefArrow, itweenEffect);
				
			}
			
			bIsAtPosition = false;
			
		}
		else 
		{
			
			if(mIsActive)
			{
				oPackedSprite.PlayAnim("Down");
			}
			else 
			{
				oPackedSprite.PlayAnim("Idle");
			}
			
		}
		
	}
	
	/// <summary>
	/// When visible or forced, the arrow fades out over 1 second, or 0.01 if forced, and then
	/// reaches FadeOut. Otherwise any tween stops and FadeOut runs immediately.
	/// </summary>
	public void HideArrow(bool bForceHide = false) {
		
		if(bIsVisible || bForceHide)
		{
			
			mHideOnMouseDown = false;
			
			oPackedSprite.PlayAnim("Idle");
			
			itweenEffect.Clear();
			
			iTween.Stop(mRefArrow);
			
			itweenEffect.Add("alpha", 0.0f);
			
			if(bForceHide)
			{
				itweenEffect.Add("time", 0.01f);
			}
			else 
			{
				itweenEffect.Add("time", 1);
			}
			
			itweenEffect.Add("oncompletetarget", this.gameObject);
			
			itweenEffect.Add("oncomplete", "FadeOut");
			
			iTween.FadeTo(mRefArrow, itweenEffect);
			
		}
		else 
		{
			
			iTween.Stop(mRefArrow);
			
			FadeOut();
			
		}
		
	}
	
	/// <summary>
	/// Sets an absolute scale rather than negating the current one, so calling it again keeps the
	/// arrow mirrored.
	/// </summary>
	public void reverseSide() {
		
		transform.localScale = new Vector3( -1, 1, 1 );
		
	}
	
	private void FadeOut() {
		
		bIsVisible = false;
		
		// Parks the root 2000 units to the left rather than disabling it, so a later ShowArrow can
		// bring it back.
		oWorldDestination = Vector3.left * 2000f;
		
		mRefTransform.position = oWorldDestination;
		
		if(!DynamicTutorialManager.Instance.tutorialActive())
		{
			
			Destroy(this.gameObject);
			
		}
		
	}
	
	/// <summary>
	/// Completion of the fade-in. It builds the same move tween as the visible branch of ShowArrow,
	/// using the stored mTimeLapse.
	/// </summary>
	private void FadeTo() {
		
		oPackedSprite.renderer.enabled = true;
		
		bIsVisible = true;
		
		if(mIsActive)
		{
			oPackedSprite.PlayAnim("Down");
		}
		else 
		{
			oPackedSprite.PlayAnim("Idle");
		}
		
		itweenEffect.Clear();
		
		iTween.Stop(mRefArrow);
		
		itweenEffect.Add("position", oCameraDestination);
		itweenEffect.Add("time", mTimeLapse);
		
		mHideOnMouseDown = false;
		oPackedSprite.enabled = true;
		
		if(mTimeLapse > 5000.0f) 
		{
			mHideOnMouseDown = true;
		}
		
		itweenEffect.Add("easetype",iTween.EaseType.easeInOutSine);
		itweenEffect.Add("oncompletetarget", this.gameObject);
		itweenEffect.Add("oncomplete", "MoveToPosition");
		
		iTween.MoveTo(mRefArrow, itweenEffect);
		
	}
	
	private void MoveToPosition() {
		
		itweenEffect.Clear();
		
		// Uses the callback passed to the latest ShowArrow. A null callback there would throw here
		// when the move ends.
		mCallBack.receiveMessage(1);
		
		bIsAtPosition = true;
		
	}
	
}
