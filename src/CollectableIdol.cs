using UnityEngine;

/// <summary>
/// Golden idol: hidden until the score reaches PointNeeded inside its time window, then the player
/// can take it.
/// </summary>
public class CollectableIdol : MonoBehaviour
{
	public int m_IdolIndex;			// 0, 1 or 2: the HUD slot and the threshold GameMaster gives
	public int m_Value = 5000;		// points scored as an Idol

	[HideInInspector]
	public int PointNeeded;			// set by GameMaster.RegisterAsIdol

	private bool m_Shown = false;		// shown once only: once taken it stays hidden

	void Start()
	{
		// GameMaster reads the thresholds of the level in its own Start, so it must start first.
		GameMaster.Instance.RegisterAsIdol(this);
		gameObject.SetActive(false);
	}

	// underTime: false once the time window of this idol is over
	public void checkShowIdol(int l_Score, bool l_UnderTime)
	{
		if (l_UnderTime && l_Score >= PointNeeded)
			Show();
	}

	// Tutorial step: the first idol shows whatever the score
	public void stagedShowFirstIdol()
	{
		if (m_IdolIndex == 0)
			Show();
	}

	private void Show()
	{
		if (m_Shown)
			return;
		m_Shown = true;
		gameObject.SetActive(true);
	}

	void OnTriggerEnter(Collider other)
	{
		PlayerInfo l_Player = other.GetComponent<PlayerInfo>();
		if (l_Player == null)
			return;

		gameObject.SetActive(false);
		GameMaster.Instance.IdolCollected(m_IdolIndex);
		l_Player.AddScore(m_Value, transform.position, GameMaster.ScoreType.Idol);
	}
}
