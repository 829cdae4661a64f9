// Stand-in for the Game Center plug-in: a leaderboard request is recorded, nothing is shown.
using UnityEngine;

public static class GameCenterController
{
	public static void ViewLeaderboard()
	{
		Debug.Log("GameCenter: ViewLeaderboard");
	}
}
