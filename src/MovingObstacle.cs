/*
 * Moves mMovingObj back and forth between two positions with iTween, pausing at each end, and
 * pauses all tweens while a popup is open. StartTween and WaitEndTime call each other through
 * iTween oncomplete callbacks; the wait is a MoveTo of mWaitingTime toward this transform's
 * position. With crushing enabled, each leg opens the crusher's detection skip window, and a stuck
 * crusher ends the leg early.
 */
using UnityEngine;
using System.Collections;

public class MovingObstacle : MonoBehaviour {
	public Vector3 mPosition1;
	public Vector3 mPosition2;
	
	public GameObject mMovingObj;
	public bool mCanCrush = false;
	
	public float mMovementTime = 0.0f;
	public float mWaitingTime = 0.0f;
	
	Hashtable itweenEffect = new Hashtable();
	
	private InteractiveObjectCrush mObjCrush;
	private Transform mRefTR;
	
	private bool mInMotion = false;
	
	private bool mIsPaused = false;
	
	// Use this for initialization
	void Awake () {
		if(mCanCrush)
		{
			mObjCrush = this.gameObject.GetComponentInChildren<InteractiveObjectCrush>();
		}
		
		mReturn = false;
		mInMotion = false;
		mIsPaused = false;
		mRefTR = this.transform;
		
		StartTween();
	}
	
	void FixedUpdate()
	{
		if(PopupManager.Instance.popupOpen == true && mIsPaused == false) {
			mIsPaused = true;
			iTween.Pause();
		}else if(PopupManager.Instance.popupOpen == false && mIsPaused == true) {
			mIsPaused = false;
			iTween.Resume();
		}
		
		if(mCanCrush)
		{
			// Clearing mInMotion in WaitEndTime keeps this from firing again on every step while
			// stuck.
			if(mObjCrush.IsStuck && mInMotion)
			{
				WaitEndTime();
			}
		}
	}
	
	private void StartTween()
	{
		mInMotion = true;
		itweenEffect.Clear();
		iTween.Stop(mMovingObj);
		
		// The first leg after Awake goes to mPosition1; after that, legs alternate.
		if(!mReturn)
		{
			mReturn = true;
			if(mCanCrush)
			{
				mObjCrush.DetectionToSkip = 50;
			}
			itweenEffect.Add( "position", mPosition1 );
		}else{
			mReturn = false;
			if(mCanCrush)
			{
				mObjCrush.DetectionToSkip = 50;
			}
			itweenEffect.Add( "position", mPosition2 );
		}
		
		itweenEffect.Add("time", mMovementTime);
		itweenEffect.Add("easetype", iTween.EaseType.easeInOutSine);
		itweenEffect.Add("oncomplete", "WaitEndTime");
		iTween.MoveTo( mMovingObj , itweenEffect );
	}
	
	private void WaitEndTime()
	{
		mInMotion = false;
		itweenEffect.Clear();
		iTween.Stop(mMovingObj);
		itweenEffect.Add( "position", mRefTR.position );
		itweenEffect.Add("time", mWaitingTime);
		itweenEffect.Add("oncomplete", "StartTween");
		iTween.MoveTo( mMovingObj , itweenEffect );
	}
	
	private bool mReturn;
}
