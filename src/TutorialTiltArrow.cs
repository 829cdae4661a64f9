/*
 * Shows a half-transparent tilt arrow at the screen centre that rocks between +20 and -20 degrees
 * around z. ShowArrow fades it in, and FadeTo starts RotateDown. RotateDown and RotateUp then hand
 * off to each other every 2 seconds until HideArrow stops the tweens. FadeOut parks the arrow far
 * left, destroying it if the tutorial is inactive.
 */
using UnityEngine;
using System.Collections;

public class TutorialTiltArrow : MonoBehaviour
{
	
	const int mZ_AXIS_ARROW = 6;
	
	private Transform mRefTransform;
	
	private Camera mRefHudCamera;
	
	private Vector3 oWorldDestination;
	private Vector3 oWorldTarget;
	
	private bool bIsVisible = false;
	
	private Hashtable itweenEffect = new Hashtable();
	
	void Awake() {
		
		bIsVisible = false;
		
		mRefTransform = transform;
		
		// Runs in Awake, before Start has fetched the camera. A forced hide can destroy the arrow
		// at once if no tutorial is active.
		HideArrow(true);
		
	}
	
	void Start()
	{
		
		mRefHudCamera = HUDGameScreen.Instance.mCamera;
		
	}
	
	public void ShowArrow() {
		
		// Integer halves of the screen size: an 801-pixel width gives x 400.
		oWorldTarget = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		
		oWorldDestination = mRefHudCamera.ScreenToWorldPoint(oWorldTarget);
		oWorldDestination.z = mZ_AXIS_ARROW;
		
		mRefTransform.position = oWorldDestination;
		
		if(!bIsVisible)
		{
			
			itweenEffect.Clear();
			
			iTween.Stop(gameObject);
			
			// Fades only to half alpha. With no oncompletetarget, iTween calls FadeTo on this same
			// object.
			itweenEffect.Add("alpha", 0.5f);
			itweenEffect.Add("time", 1);
			itweenEffect.Add("oncomplete", "FadeTo");
			
			iTween.FadeTo(this.gameObject, itweenEffect);
			
		}
		
	}
	
	public void HideArrow(bool bForceHide = false) {
		
		if(bIsVisible || bForceHide)
		{
			
			itweenEffect.Clear();
			
			iTween.Stop(gameObject);
			
			itweenEffect.Add("alpha", 0.0f);
			
			if(bForceHide)
			{
				itweenEffect.Add("time", 0.01f);
			}
			else 
			{
				itweenEffect.Add("time", 1);
			}
			
			itweenEffect.Add("oncomplete", "FadeOut");
			
			iTween.FadeTo(this.gameObject, itweenEffect);
			
		}
		else 
		{
			
			iTween.Stop(gameObject);
			
			FadeOut();
			
		}
		
	}
	
	private void FadeOut() {
		
		bIsVisible = false;
		
		oWorldDestination = Vector3.left * 2000f;
		
		mRefTransform.position = oWorldDestination;
		
		if(!DynamicTutorialManager.Instance.tutorialActive())
		{
			
			Destroy(this.gameObject);
			
		}
		
	}
	
	private void FadeTo() {
		
		bIsVisible = true;
		
		// Starts the endless rock: each rotation's completion calls the other. Only an iTween.Stop
		// in HideArrow breaks the loop.
		RotateDown();
		
	}
	
	private void RotateUp() {
		
		itweenEffect.Clear();
		
		iTween.Stop(gameObject);
		
		itweenEffect.Add("z", 20);
		itweenEffect.Add("time", 2);
		itweenEffect.Add("oncomplete", "RotateDown");
		itweenEffect.Add("easetype",iTween.EaseType.easeInOutSine);
		
		iTween.RotateTo(this.gameObject, itweenEffect);
		
	}
	
	private void RotateDown() {

		itweenEffect.Clear();
		
		iTween.Stop(gameObject);
		
		itweenEffect.Add("z", -20);
		itweenEffect.Add("time", 2);
		itweenEffect.Add("oncomplete", "RotateUp");
		itweenEffect.Add("easetype",iTween.EaseType.easeInOutSine);
		
		iTween.RotateTo(this.gameObject, itweenEffect);
		
	}
	
	void OnDestroy() {
		
	}
	
}
