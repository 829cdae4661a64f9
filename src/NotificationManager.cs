using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Affiche les bandeaux de notification un a la fois, les suivants attendent Finish.
/// Le bandeau est le prefab "Notifications/AchievementNotification" (Resources).
/// </summary>
public class NotificationManager : MonoBehaviour
{
	private const string m_PREFAB_PATH = "Notifications/AchievementNotification";

	public static NotificationManager Instance;

	/// <summary>
	/// Camera qui dessine les bandeaux.
	/// </summary>
	public Camera m_Camera;

	private Queue<string> m_Waiting = new Queue<string>();
	private bool m_IsShowing = false;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Met le bandeau en file ; il s'affiche des que le precedent a fini (un seul type : AchievementNotification).
	/// </summary>
	public void ShowNotification(ApplicationConfig.NOTIFICATION i_Type, string i_Text)
	{
		m_Waiting.Enqueue(i_Text);
		if (!m_IsShowing)
			ShowNext();
	}

	/// <summary>
	/// Le bandeau a fini : le suivant peut passer.
	/// </summary>
	public void Finish(ApplicationConfig.NOTIFICATION i_Type)
	{
		m_IsShowing = false;
		ShowNext();
	}

	private void ShowNext()
	{
		if (m_Waiting.Count == 0)
			return;

		string l_Text = m_Waiting.Dequeue();
		m_IsShowing = true;
		Debug.Log("Notification: " + l_Text);

		GameObject l_Banner = Instantiate(Resources.Load(m_PREFAB_PATH)) as GameObject;
		AchievementNotification l_Notification = l_Banner.GetComponent<AchievementNotification>();
		l_Notification.mCamera = m_Camera;
		l_Notification.Background = l_Banner.GetComponentInChildren<StyleSheet>();
		l_Notification.Background.CameraSheet = m_Camera;
		l_Banner.GetComponentInChildren<SpriteText>().Text = l_Text;
	}
}
