using UnityEngine;

/// <summary>
/// Relic: reaching it ends the level.
/// </summary>
public class CollectableRelic : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<PlayerInfo>() == null || GameMaster.Instance.LevelFinish || !DynamicTutorialManager.Instance.canCollectRelic())
			return;

		GameMaster.Instance.EndLevel(transform.position);
		Destroy(gameObject);
	}
}
