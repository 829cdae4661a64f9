/*
 * Gate whose moving block slides along z to a target chosen on each flip, with a locker object
 * switched around the move. CustomStart caches the block, registers with TileManager for flips,
 * clears the lock and runs ShowFront. ShowFront and ShowBack pick the end z (0,
 * m_PosZToBeFlushWithWall or its negative) from m_StartActive and the side shown, set the lock and
 * unfreeze the block. FixedUpdate then pushes the block to that end and freezes it there, dropping
 * the lock if m_ToDeactivate is set.
 */
using UnityEngine;

public class InteractiveObjectSlideGate : InteractiveObjectBase
{
	public bool m_StartActive = true;
	public float m_TimeToActivate = 0.5f;
	
	public float m_PosZToBeFlushWithWall = 2.75f;
	
	public GameObject m_MovingBlock;
	
	Transform m_MovingTransform;
	Rigidbody m_MovingRigidbody;
	
	Vector3 m_StartPosition;
	Vector3 m_EndPosition;

	bool m_ToDeactivate;

	public SlideGate_Trigger oTrigger;
	public GameObject oLocker;

	protected override void CustomStart ()
	{
		m_MovingTransform = m_MovingBlock.transform;
		m_MovingRigidbody = m_MovingBlock.rigidbody;

		TileManager.Instance.AddLayouToFlip(this, true);
		deactivateLock();

		ShowFront ();
	}
	public override void ShowFront(){
		m_MovingRigidbody.isKinematic = false;
		if (m_StartActive == true)
		{
			checkLockActivity();
			m_ToDeactivate = false;
			m_StartPosition = new Vector3(0.0f, 0.0f, m_PosZToBeFlushWithWall);
			m_EndPosition = new Vector3(0.0f, 0.0f, 0.0f);
			
			m_MovingTransform.position = new Vector3(m_MovingTransform.position.x, m_MovingTransform.position.y, m_StartPosition.z);
		}
		else
		{
			activateLock();
			m_ToDeactivate = true;
			m_StartPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_EndPosition = new Vector3(0.0f, 0.0f, m_PosZToBeFlushWithWall);
			
			// A block left on the negative side by the back view is mirrored to positive z before
			// sliding.
			if (m_MovingTransform.position.z < 0.0f)
			{
				m_MovingTransform.position = new Vector3(m_MovingTransform.position.x, m_MovingTransform.position.y, m_MovingTransform.position.z * -1.0f);
			}
		}
	}
	public override void ShowBack(){
		m_MovingRigidbody.isKinematic = false;
		if (m_StartActive == true)
		{
			activateLock();
			m_ToDeactivate = true;
			m_StartPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_EndPosition = new Vector3(0.0f, 0.0f, m_PosZToBeFlushWithWall * -1.0f);
			
			if (m_MovingTransform.position.z > 0.0f)
			{
				m_MovingTransform.position = new Vector3(m_MovingTransform.position.x, m_MovingTransform.position.y, m_MovingTransform.position.z * -1.0f);
			}
		}
		else
		{
			checkLockActivity();
			m_ToDeactivate = false;
			m_StartPosition = new Vector3(0.0f, 0.0f, m_PosZToBeFlushWithWall * -1.0f);
			m_EndPosition = new Vector3(0.0f, 0.0f, 0.0f);
			
			m_MovingTransform.position = new Vector3(m_MovingTransform.position.x, m_MovingTransform.position.y, m_StartPosition.z);
		}
	}

	void FixedUpdate()
	{
		// Movement pauses while the camera flips; once the block is kinematic, it is not driven
		// again until the next ShowFront or ShowBack.
		if (m_MovingRigidbody.isKinematic == false && CameraController.Instance.IsFlipping == false)
		{
			// Each step adds 1 unit/s of velocity toward the end, and the block snaps and freezes
			// once it passes the end, or at once if it is already within 0.75 below it. Example:
			// with start 2.75 and end 0, the block speeds up toward -z until z drops below 0, then
			// sits at exactly 0.
			if (m_MovingTransform.position.z > m_EndPosition.z - 0.75f)
			{
				m_MovingRigidbody.AddForce(Vector3.back * 1.0f, ForceMode.VelocityChange);
				
				if (m_MovingTransform.position.z < m_EndPosition.z)
				{
					m_MovingRigidbody.velocity = Vector3.zero;
					m_MovingTransform.position = new Vector3(m_MovingTransform.position.x, m_MovingTransform.position.y, m_EndPosition.z);
					m_MovingRigidbody.isKinematic = true;
					if (m_ToDeactivate == true)
					{
						deactivateLock();
						m_ToDeactivate = false;
					}
				}
			}
			else if (m_MovingTransform.position.z < m_EndPosition.z + 0.75f)
			{
				m_MovingRigidbody.AddForce(Vector3.back * -1.0f, ForceMode.VelocityChange);
				
				if (m_MovingTransform.position.z > m_EndPosition.z)
				{
					m_MovingRigidbody.velocity = Vector3.zero;
					m_MovingTransform.position = new Vector3(m_MovingTransform.position.x, m_MovingTransform.position.y, m_EndPosition.z);
					m_MovingRigidbody.isKinematic = true;
					if (m_ToDeactivate == true)
					{
						deactivateLock();
						m_ToDeactivate = false;
					}
				}
			}
		}
	}

	void checkLockActivity()
	{
		// The lock goes on only when the trigger holds nothing; with an object inside, it stays
		// off.
		if (!oTrigger.bHaveObjectInside())
		{
			activateLock();
		}else{
			deactivateLock();
		}
	}
	void activateLock()
	{
		oLocker.SetActive(true);
	}

	void deactivateLock()
	{
		oLocker.SetActive(false);
	}
}
