/// <summary>
/// Noms des ecrans, popups, notifications et layers de l'application.
/// SCREEN et POPUP sont aussi les noms des objets que ApplicationManager et PopupManager cherchent sous eux.
/// </summary>
public static class ApplicationConfig
{
	public enum SCREEN
	{
		MainMenuScreen,
		SectionScreen,
		VaultScreen,
		HelpScreen,
		OptionScreen,
		CreditScreen,
		ControlScreen,
		VictoryScreen
	}

	public enum POPUP
	{
		PausePopup,
		HelpPopup,
		FailLevelPopup
	}

	public enum NOTIFICATION
	{
		AchievementNotification
	}

	/// <summary>
	/// Noms des layers du projet (LayerMask.NameToLayer).
	/// </summary>
	public enum LAYER
	{
		Notification
	}
}
