using UnityEngine;

/// <summary>
/// Debloque les succes dont le but est atteint, une seule fois, les garde dans le profil et
/// affiche leur banniere.
/// </summary>
public class AchievementManager : MonoBehaviour
{
	public static AchievementManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// i_Data: QuantityBasedStruct pour QUANTITY_BASED, LevelCompletionStruct pour LEVEL_COMPLETION.
	/// </summary>
	public void Notify(AchievementConfig.TYPE i_Type, object i_Data)
	{
		bool l_Unlocked = false;

		foreach (AchievementConfig.Achievement l_Achievement in AchievementConfig.m_Achievements)
		{
			if (!l_Achievement.IsMet(i_Type, i_Data) || ProfileManager.Instance.m_Achievements.Contains(l_Achievement.m_Name))
				continue;

			ProfileManager.Instance.m_Achievements.Add(l_Achievement.m_Name);
			l_Unlocked = true;

			NotificationManager.Instance.ShowNotification(ApplicationConfig.NOTIFICATION.AchievementNotification, LocalizationManager.Instance.GetString("id_Achievement_" + l_Achievement.m_Name));
		}

		if (l_Unlocked)
			ProfileManager.Instance.SaveGame();
	}
}
