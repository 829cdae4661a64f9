using UnityEngine;

public class RotatingObject : MonoBehaviour
{
	private const float		mMAX_HOVER = 0.5f;
	private const float		mMOVE_SPEED = 0.02f;
	
	private bool			mGoingUp;
	
	// Use this for initialization
	void Start ()
	{
		mGoingUp = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 newRot 		= transform.eulerAngles;
		// One degree per frame, so speed depends on frame rate, e.g. 60 fps gives 60 degrees per
		// second.
		newRot.y			+= 1;
		transform.eulerAngles = newRot;
	}
}
