/*
 * Holds a hinge-motor blade still until the camera's RotateFromStart flag is set, then starts the
 * motor once; a GameMaster flag lets only the first blade to start play the blade sound.
 */
using UnityEngine;

public class InteractiveObjectBlades : InteractiveObjectBase
{
	public float m_RotatingSpeed = 1f;

	private bool bInit = false;
	private HingeJoint mHinge;

	protected override void CustomStart()
    {
		mHinge = gameObject.GetComponent<HingeJoint>();
		mHinge.useMotor = false;
	}

	void FixedUpdate()
    {
		if(false == bInit)
        {
			if(CameraController.Instance.RotateFromStart)
            {
                mHinge.useMotor = true;
                bInit = true;
				if (GameMaster.Instance.BladesSFXPlaying == false)
				{
					GameMaster.Instance.BladesSFXPlaying = true;
					m_AudioManager.PlaySFX_3D (FabricManagerExt.SoundEvent.BladeMove, gameObject, 0.0f);
				}
			}
        }
    }
}
