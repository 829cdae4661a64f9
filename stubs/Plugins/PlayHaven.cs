// Stand-in for the PlayHaven ads plug-in: content requests are recorded, nothing is shown.
using System.Collections.Generic;
using UnityEngine;

namespace PlayHaven
{
	public class PlayHavenManager
	{
		public static readonly PlayHavenManager instance = new PlayHavenManager();
		public List<string> Requests = new List<string>();

		public void ContentRequest(string placement, bool showsOverlayImmediately)
		{
			Requests.Add(placement);
			Debug.Log("PlayHaven content request: " + placement);
		}
	}

	public class PlayHavenContentRequester : MonoBehaviour
	{
		public string placement = "";
	}
}
