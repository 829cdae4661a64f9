/*
 * Places a tutorial finger sprite at a percentage screen point with a given rotation and optional
 * horizontal flip, and fades it in if it is hidden. Unlike the moving arrow, it never travels:
 * FadeTo only marks it visible and at position. HideArrow fades alpha to zero and FadeOut parks it
 * far left, destroying it if the tutorial is inactive. Every tween reuses the cleared itweenEffect
 * table.
 */
using UnityEngine;
using System.Collections;

public class TutorialFingerArrow : MonoBehaviour
{
	
	const int mZ_AXIS_ARROW = -2;
	
	private Hashtable itweenEffect = new Hashtable();
	
	private float mStartX, mStartY;
	private float mTimeLapse;
	private bool mIsActive;
	
	private DynamicTutorialManager mCallBack;
	
	public PackedSprite oPackedSprite;

	
	private Transform mRefTransform;
	private GameObject mRefArrow;
	
	private Camera mRefTutoCamera;
	
	private bool bIsVisible = false;
	
	private bool bIsAtPosition = false;
	
	private Vector3 oWorldOrigin;
	private Vector3 oWorldDestination;
	
	private Vector3 oCameraOrigin;
	
	void Awake() {
		
		mRefTransform = transform;
		mRefArrow = oPackedSprite.gameObject;
		
	}
	
	void Start()
	{
		
		bIsVisible = false;
		// The forced hide finishes in FadeOut, which can destroy the finger at startup if no
		// tutorial is active. The camera is read after this call because the hide does not need
		// it.
		HideArrow(true);
		
		mRefTutoCamera = HUDGameScreen.Instance.mCamera;
		
	}
	
	void Update()
	{
		
	}
	
	void OnDestroy() {
		
		mCallBack = null;
		
		mRefTutoCamera = null;
		
	}
	
	public void ShowArrow(float lStartX, float lStartY, float lRotation, bool bIsFlip) {
		
		mStartX = lStartX;
		mStartY = lStartY;
		 
		// Example: (25, 50) on a 1024x768 screen gives pixel (256, 384). Y is flipped from a
		// top-based percentage.
		oWorldOrigin = new Vector3(mStartX * Screen.width / 100.0f, (100.0f - mStartY) * Screen.height / 100.0f, 0);
		oCameraOrigin = mRefTutoCamera.ScreenToWorldPoint(oWorldOrigin);
			
		oCameraOrigin.z = mZ_AXIS_ARROW;
			
		mRefTransform.position = new Vector3(mRefTutoCamera.transform.position.x, mRefTutoCamera.transform.position.y, 0.0f);
		mRefArrow.transform.position = oCameraOrigin;
		
		// lRotation goes straight into the quaternion's z component with w fixed at 1, so it is
		// not an angle in degrees; 0 leaves the finger unrotated.
		mRefArrow.transform.localRotation = new Quaternion(0.0f, 0.0f, lRotation, 1.0f);
		
		if(!bIsFlip) 
		{
			mRefArrow.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		else 
		{
			mRefArrow.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
		}
			
		// A finger that is already visible jumps to its new pose with no fade.
		if(!bIsVisible)
		{
				
			itweenEffect.Clear();
				
			iTween.Stop(mRefArrow);
				
			itweenEffect.Add("alpha", 1.0f);
			itweenEffect.Add("time", 1);
			itweenEffect.Add("oncompletetarget", this.gameObject);
			itweenEffect.Add("oncomplete", "FadeTo");
				
			iTween.FadeTo(mRefArrow, itweenEffect);
				
		}
			
		bIsAtPosition = false;
		
	}

	/// <summary>
	/// When visible or forced, the finger fades to zero alpha and then reaches FadeOut. Otherwise
	/// any tween stops and FadeOut runs at once.
	/// </summary>
	public void HideArrow(bool bForceHide = false) {
		
		if(bIsVisible || bForceHide)
		{
			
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
	
	private void FadeOut() {
		
		bIsVisible = false;
		
		// Moves the root 2000 units left so the finger is out of view but can be shown again.
		oWorldDestination = Vector3.left * 2000f;
		
		mRefTransform.position = oWorldDestination;
		
		if(!DynamicTutorialManager.Instance.tutorialActive())
		{
			
			Destroy(this.gameObject);
			
		}
		
	}
	
	private void FadeTo() {
		
		bIsVisible = true;
		
		itweenEffect.Clear();
		
		bIsAtPosition = true;
		
	}
	
}
