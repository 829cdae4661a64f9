using UnityEngine;

/// <summary>
/// Sleeps the rigidbody while a popup is open or the tutorial forbids falling, then restores its
/// velocity.
/// </summary>
public class KeepPhysicsAwake : MonoBehaviour
{
	private Rigidbody body;
	private Transform mRefTrans;
	
	private Vector3 oSavedVelocity = Vector3.zero;
	
	private bool bIsStop = false;
	
	public GameObject rigidRef;
	
	public void Start()
	{
		mRefTrans = transform;
		
		if(rigidRef != null)
		{
			body = rigidRef.rigidbody;
		}else{
			body = rigidbody;
		}
	}
	
	public void FixedUpdate()
	{
		if (PopupManager.Instance.popupOpen || !DynamicTutorialManager.Instance.canFall())
		{
			// Velocity is saved only once per pause and never for kinematic bodies.
			if(bIsStop == false && body.isKinematic == false)
			{
				bIsStop = true;
				
				oSavedVelocity = body.velocity;
				
				body.Sleep();
			}
		}
		else
		{
			// Restore happens once the body is asleep or was stopped (something may have woken it
			// meanwhile), and the saved velocity is reapplied before waking it.
			if (body.IsSleeping() || bIsStop)
			{
				if(bIsStop == true && body.isKinematic == false)
				{
					body.velocity = oSavedVelocity;
					
					bIsStop = false;
				}
				
				body.WakeUp();
			}
		}
	}
}
