// Stand-in for the Game Center plug-in: a leaderboard request is recorded, nothing is shown.
using UnityEngine;

public static class GameCenterController
{
	public static int LeaderboardRequests;

	public static void ViewLeaderboard()
	{
		LeaderboardRequests++;
		Debug.Log("GameCenter: ViewLeaderboard");
	}
}
