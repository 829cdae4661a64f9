using UnityEngine;

/// <summary>
/// Key: when the player takes it, unlocks its door (the key star flies from here to the door).
/// </summary>
public class CollectableKey : MonoBehaviour
{
	public Door m_Door;
	public Color m_KeyColor = Color.white;

	void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<PlayerInfo>() == null || m_Door == null || !DynamicTutorialManager.Instance.canCollectKey())
			return;

		m_Door.Unlock(transform.position, m_KeyColor);
		m_Door = null;		// taken once
		DynamicTutorialManager.Instance.receiveMessage(EnumTutorialCall.nCOLLECT_KEY);
		Destroy(gameObject);
	}
}
