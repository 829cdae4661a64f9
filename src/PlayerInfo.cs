/*
 * Keeps the player's running score and per-category subtotals. On Start it finds the object named
 * GameMaster and registers with it. AddScore adds to the total, passes the new total and the
 * increment to GameMaster for validation, then adds to the matching category. Categories without a
 * case change only the total.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{

	public GameObject floatingTextPrefab;
	private int score = 0;

	private int m_CollectableScore = 0;
	private int m_TrapsScore = 0;
	private int m_TimerScore = 0;
	private int m_DeathScore = 0;

	private GameMaster gm;
	// Use this for initialization
	private void Start()
	{
		GameObject gameMaster = GameObject.Find("GameMaster");
		if (gameMaster == null)
		{
			Debug.LogError("Can't find the GameMaster.");
		}
		else
		{
			gm = (GameMaster)gameMaster.GetComponent(typeof(GameMaster));
			if (gm != null)
			{
				gm.RegisterAsPlayer(this);
			}
			else
			{
				Debug.Log("GameMaster script not found on the GameMaster object.");
			}
		}
	}

	public void AddScore(int value, Vector3 pos, GameMaster.ScoreType i_ScoreType)
	{
		score += value;

		// Uses the GameMaster reference set in Start; this receives the updated total together
		// with the increment.
		gm.validateScore(score, value, pos, i_ScoreType);

		switch(i_ScoreType)
		{
		case GameMaster.ScoreType.Collectables:
			m_CollectableScore += value;
			break;
		case GameMaster.ScoreType.Traps:
			m_TrapsScore += value;
			break;
		case GameMaster.ScoreType.Timer:
			m_TimerScore += value;
			break;
		case GameMaster.ScoreType.Death:
			m_DeathScore += value;
			break;
		}
	}

	public int GetScore()
	{
		return score;
	}

	public int GetCollectableScore()
	{
		return m_CollectableScore;
	}

	public int GetTrapsScore()
	{
		return m_TrapsScore;
	}

	public int GetTimerScore()
	{
		return m_TimerScore;
	}

	public int GetDeathScore()
	{
		return m_DeathScore;
	}

}
