using UnityEngine;

/// <summary>
/// Gem: counts into the level's gem total, shows only while its side of the level is shown, and
/// scores as a Collectable when the player takes it.
/// </summary>
public class CollectableBonus : MonoBehaviour
{
	public int m_Value = 1000;		// points scored as a Collectable
	public bool m_IsOnBack = false;	// side of the level the gem lies on

	private bool m_Collected = false;

	void Start()
	{
		GameMaster.Instance.TotalGemCount++;
		TileManager.Instance.AddCollectToFlip(this);

		if (TileManager.Instance.CurrentFlip == "Front")
			ShowFront();
		else
			ShowBack();
	}

	public void ShowFront()
	{
		gameObject.SetActive(!m_Collected && !m_IsOnBack);
	}

	public void ShowBack()
	{
		gameObject.SetActive(!m_Collected && m_IsOnBack);
	}

	void OnTriggerEnter(Collider other)
	{
		PlayerInfo l_Player = other.GetComponent<PlayerInfo>();
		if (l_Player == null || m_Collected || !DynamicTutorialManager.Instance.canCollectGem())
			return;

		m_Collected = true;
		gameObject.SetActive(false);
		GameMaster.Instance.CollectGem();
		DynamicTutorialManager.Instance.receiveMessage(EnumTutorialCall.nCOLLECT_GEM);
		l_Player.AddScore(m_Value, transform.position, GameMaster.ScoreType.Collectables);
	}
}
