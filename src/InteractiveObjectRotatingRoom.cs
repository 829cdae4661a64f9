/*
 * Room body that settles into the orientation matching gravity by switching its angular drag, and
 * that can drive the log wheel sound. Each LateUpdate compares the room's z angle with the angle
 * that turns up onto reversed gravity; within 15 degrees, high drag applies while the room turns
 * away from that angle, and the inspector drag applies otherwise.
 */
using UnityEngine;

public class InteractiveObjectRotatingRoom : InteractiveObjectBase
{
	float m_AngularDragWhenIdle = 10.0f;
	float m_AngularDragWhenRotating;

	bool m_PlaySound;
	public bool m_MakeSoundRotating = false;

	protected override void CustomStart ()
	{
		m_AngularDragWhenRotating = rigidbody.angularDrag;
		// Only the first room with m_MakeSoundRotating claims the shared GameMaster flag and
		// starts the sound at zero volume; LateUpdate then sets the volume from the body's speed,
		// clamped to 0..1.
		if (GameMaster.Instance.RotatingPlaying == false && m_MakeSoundRotating == true)
		{
			m_PlaySound = true;
			GameMaster.Instance.RotatingPlaying = true;
			m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.LogWheelMove, 0.0f);
			m_AudioManager.ChangeVolume_2D(FabricManagerExt.SoundEvent.LogWheelMove, 0.0f);
		}
	}

	protected void LateUpdate()
	{
		if (m_PlaySound)
		{
			m_AudioManager.ChangeVolume_2D(FabricManagerExt.SoundEvent.LogWheelMove, Mathf.Clamp01( rigidbody.velocity.magnitude));
		}
		Quaternion rotationQuat = Quaternion.FromToRotation(Vector3.up, -Physics.gravity);
		
		float targetAngle = rotationQuat.eulerAngles.z;
		float current = mTransform.eulerAngles.z;
		float diff = Mathf.Abs(Mathf.Abs(current) - Mathf.Abs(targetAngle));
		
		// taking the dimension correctly in case of 0 -> 359 degree
		if (diff > 180.0f)
		{
			//  make compare with 360 value here
			if (current > targetAngle)
			{
				targetAngle += 360.0f;
			}
			else
			{
				current += 360.0f;
			}
			diff = Mathf.Abs(Mathf.Abs(current) - Mathf.Abs(targetAngle));
		}
		
		if (diff < 15.0f)
		{
			rigidbody.angularDrag = m_AngularDragWhenIdle;
			
			if (current > targetAngle)
			{
				if (mRigidbody.angularVelocity.z > 0.0f)
				{
					rigidbody.angularDrag = m_AngularDragWhenIdle;
				}
				else
				{
					rigidbody.angularDrag = m_AngularDragWhenRotating;
				}
			}
			else if (current < targetAngle)
			{
				if (mRigidbody.angularVelocity.z < 0.0f)
				{
					rigidbody.angularDrag = m_AngularDragWhenIdle;
				}
				else
				{
					rigidbody.angularDrag = m_AngularDragWhenRotating;
				}
			}
			else
			{
				rigidbody.angularDrag = m_AngularDragWhenRotating;
			}
		}
		else
		{
			rigidbody.angularDrag = m_AngularDragWhenRotating;
		}
	}

}
