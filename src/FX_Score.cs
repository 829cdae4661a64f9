/*
 * Launches a score label upward against gravity with a random sideways push and keeps it turned
 * toward the side TileManager shows, snapping at once in setScore and easing in Update.
 */
using UnityEngine;

public class FX_Score : MonoBehaviour
{
	public SpriteText m_ScoreText;
	
	private Transform m_RefTr;
	Quaternion desiredRotation;
	Vector3 LookDirection = Vector3.zero;
	
	private int nRotationSpeed = 15;
	
	public void setScore(float p_Score){
		// A score of 0 formats as an empty string.
		m_ScoreText.text = p_Score.ToString("###,###");
		m_RefTr = transform;
		
		if( TileManager.Instance.CurrentFlip == "Front"){
			LookDirection.z = 1;
		}else{
			LookDirection.z = -1;
		}
		
		desiredRotation = Quaternion.LookRotation(LookDirection, Physics.gravity*-1);
		m_RefTr.rotation = Quaternion.Slerp(m_RefTr.rotation, desiredRotation, 1f);
		giveDirection();
	}
	
	private void Update(){
		if( m_RefTr == null )
			m_RefTr = transform;
		
		
		if( TileManager.Instance.CurrentFlip == "Front"){
			LookDirection.z = 1;
		}else{
			LookDirection.z = -1;
		}
		desiredRotation = Quaternion.LookRotation(LookDirection, Physics.gravity*-1);
		m_RefTr.rotation = Quaternion.Slerp(m_RefTr.rotation, desiredRotation, Time.deltaTime * nRotationSpeed);
	}
	
	private void giveDirection(){
		Vector3 newVel 		= Physics.gravity*-0.4f;
		// Random.Range with int arguments excludes the maximum, so x gains -3..2 and y gains
		// -1..2.
		newVel.x 			+= Random.Range(-3, 3);
		newVel.y 			+= Random.Range(-1, 3);
		rigidbody.velocity 	= newVel;
	}
}
