using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Affiche les bandeaux de notification un a la fois, les suivants attendent Finish.
/// Le bandeau est le prefab "Notifications/<NOTIFICATION>" (Resources).
/// </summary>
public class NotificationManager : MonoBehaviour
{
	private const string m_PREFAB_PATH = "Notifications/";

	public static NotificationManager Instance;

	/// <summary>
	/// Camera qui dessine les bandeaux.
	/// </summary>
	public Camera m_Camera;

	private Queue<KeyValuePair<ApplicationConfig.NOTIFICATION, string>> m_Waiting = new Queue<KeyValuePair<ApplicationConfig.NOTIFICATION, string>>();
	private bool m_IsShowing = false;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// Met le bandeau en file ; il s'affiche des que le precedent a fini.
	/// </summary>
	public void ShowNotification(ApplicationConfig.NOTIFICATION i_Type, string i_Text)
	{
		m_Waiting.Enqueue(new KeyValuePair<ApplicationConfig.NOTIFICATION, string>(i_Type, i_Text));
		if (!m_IsShowing)
			ShowNext();
	}

	/// <summary>
	/// Le bandeau de ce type a fini : le suivant peut passer.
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

		KeyValuePair<ApplicationConfig.NOTIFICATION, string> l_Next = m_Waiting.Dequeue();
		GameObject l_Prefab = Resources.Load(m_PREFAB_PATH + l_Next.Key.ToString()) as GameObject;
		if (l_Prefab == null)
		{
			Debug.LogError("NotificationManager: no prefab " + m_PREFAB_PATH + l_Next.Key);
			return;
		}

		m_IsShowing = true;
		Debug.Log("Notification: " + l_Next.Value);

		GameObject l_Banner = Instantiate(l_Prefab) as GameObject;
		AchievementNotification l_Notification = l_Banner.GetComponent<AchievementNotification>();
		l_Notification.mCamera = m_Camera;
		l_Notification.Background = l_Banner.GetComponentInChildren<StyleSheet>();
		l_Notification.Background.CameraSheet = m_Camera;
		l_Banner.GetComponentInChildren<SpriteText>().Text = l_Next.Value;
	}
}
