/// <summary>
/// Popup d'attente. Rien ne l'ouvre dans ce projet ; MainMenuScreen diffuse son message de fermeture (Messenger).
/// </summary>
public class LoadingPopup : AbstractPopup
{
	public const string m_CLOSE_LOADING_POPUP = "CloseLoadingPopup";
}
