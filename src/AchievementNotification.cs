/*
 * Slides an achievement banner in, holds it, slides it out, then reports to NotificationManager
 * and destroys itself. PreProcess waits mTimerShowPopup calls, moves the object onto the
 * Notification layer and sets state 1. ProcessIntro raises pos until it sets state 2. ProcessIdle
 * arms an mTimer-second delay that the inherited Update enforces, then sets state 3. ProcessOut
 * lowers pos until the banner is gone.
 */
using UnityEngine;


public class AchievementNotification : AbstractNotification
{
	[HideInInspector]
	public StyleSheet Background;
	
	public int mTimer = 2;
	
	float mProgression = 0.01f;
	
	float mTopLimit = .005f;
	float mBottomLimit = -.1f;
	
	float pos = -.1f;
	
	protected override void ProcessIntro()
	{
		Background.transform.position = StyleSheet.GetButtonPosWithMargin( mCamera, Background.display, Background.zIndex, 0.0f, 0.0f, pos, 0.0f );
		// Starting from -0.1 and adding 0.01 per call, pos passes 0.005 after about eleven calls.
		// The slide out takes about the same number of calls on the way back down.
		pos += mProgression;
		if(pos >= mTopLimit) m_PopupState.SetState(2);
	}
	
	protected override void ProcessIdle()
	{
		setTimerDuration(mTimer);
		m_PopupState.SetState(3);
	}
	
	protected override void ProcessOut()
	{
		Background.transform.position = StyleSheet.GetButtonPosWithMargin( mCamera, Background.display, Background.zIndex, 0.0f, 0.0f, pos, 0.0f );
		pos -= mProgression;
		if(pos <= mBottomLimit) {
			ChangeCloseStateOut();
			NotificationManager.Instance.Finish(mType);
			OnDestroy();
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		mType = ApplicationConfig.NOTIFICATION.AchievementNotification;
		
		DontDestroyOnLoad (this);
	}
	
	protected override void PreProcess()
	{
		if (mTimerShowPopup > 0)
		{
			mTimerShowPopup--;
		}
		else 
		{
			AbstractPopup.SetLayerRecursively(gameObject, LayerMask.NameToLayer(ApplicationConfig.LAYER.Notification.ToString()));
			m_PopupState.SetState(1);
		}
	}
	
	protected override void ChangeEnterStateOut()
	{
		
	}
	
	protected override void OnDestroy ()
	{
		mCamera = null;
        mContent = null;
        m_PopupState = null;
		
		Destroy(gameObject);
	}
}
