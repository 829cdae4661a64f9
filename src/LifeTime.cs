using UnityEngine;

/// <summary>
/// This component destroy its object the a number of seconds.
/// </summary>
public class LifeTime : MonoBehaviour
{
	/// <summary>
	/// The number of seconds during which it stays alive. 
	/// </summary>
	public float	m_TimeSpawn = 2.0f;
	
	private float	m_TimeDone = 0;
	
	// Update is called once per frame
	private void Update (){
		m_TimeDone += Time.deltaTime;
		// Uses scaled time, so with timeScale at 0 the object never expires.
		if(m_TimeDone > m_TimeSpawn){
			Destroy(gameObject);
		}
	}
}
