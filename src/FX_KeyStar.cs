/*
 * Sends a tinted effect in a straight line toward a Door or GearDoor, then opens that door with
 * the tint and destroys itself. A move method stores the target, direction and travel time and
 * starts the wait coroutine. Update moves the object in the meantime, and arrival is timed rather
 * than detected.
 */
using UnityEngine;
using System.Collections;

public class FX_KeyStar : MonoBehaviour
{
	public float		nSpeed					= 10f;

	private Door		mRefDoor;
	private GearDoor	mRefGearDoor;
	private Vector3		direction,
						mPosition;

	private Transform	mRefTr;

	private float		totalWaitDelay;
	
	public ParticleRenderer	oParticles;
	private Color				oKeyTint;

	// Update is called once per frame
	void Update ()
	{
		mPosition = mPosition + (direction*nSpeed*Time.deltaTime);
		// Depth is overwritten every frame to the plane of the side TileManager currently shows.
		if( TileManager.Instance.CurrentFlip == "Front"){
			mPosition.z = -2.5f;
		}else{
			mPosition.z = 2.5f;
		}
		mRefTr.position = mPosition;
	}
	
	public void moveToDoor( Door l_Door, Color mKeyColor ){
		mRefDoor		= l_Door;
		mRefTr			= transform;
		oKeyTint		= mKeyColor;
		direction 		= (l_Door.transform.position - mRefTr.position).normalized;
		mPosition		= mRefTr.position;
		// Travel time is distance over speed, so 5 units at nSpeed 10 gives 0.5 s.
		totalWaitDelay 	= Vector3.Distance( l_Door.transform.position, mRefTr.position )/nSpeed;
		
		StartCoroutine("WaitForTravelDelay");
		
		oParticles.material.color = oKeyTint;
	}
	
	public void moveToGearDoor( GearDoor l_Door, Color mKeyColor ){
		mRefGearDoor	= l_Door;
		mRefTr			= transform;
		oKeyTint		= mKeyColor;
		direction 		= (l_Door.transform.position - mRefTr.position).normalized;
		mPosition		= mRefTr.position;
		totalWaitDelay 	= Vector3.Distance( l_Door.transform.position, mRefTr.position )/nSpeed;
		
		StartCoroutine("WaitForTravelDelay");
		
		oParticles.material.color = oKeyTint;
	}
	
	private void OpenDoor(){
		if( mRefDoor ){ mRefDoor.Open(oKeyTint); }
		if( mRefGearDoor ){ mRefGearDoor.Open(oKeyTint); }
		
		Destroy( gameObject );
	}
	
	private IEnumerator WaitForTravelDelay(){
		yield return new WaitForSeconds(totalWaitDelay);
		OpenDoor();
	}
}
