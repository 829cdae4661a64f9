// Stand-in for the PlayHaven ads plug-in: content requests are recorded, nothing is shown.
using UnityEngine;

namespace PlayHaven
{
	public class PlayHavenManager
	{
		public static readonly PlayHavenManager instance = new PlayHavenManager();

		public void ContentRequest(string placement, bool showsOverlayImmediately)
		{
			Debug.Log("PlayHaven content request: " + placement);
		}
	}

	public class PlayHavenContentRequester : MonoBehaviour
	{
		public string placement;
	}
}
