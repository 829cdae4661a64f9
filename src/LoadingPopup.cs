using UnityEngine;

/// <summary>
/// Popup d'attente, ferme par le message m_CLOSE_LOADING_POPUP (Messenger).
/// </summary>
public class LoadingPopup : AbstractPopup
{
	public const string m_CLOSE_LOADING_POPUP = "CloseLoadingPopup";

	void OnEnable()
	{
		Messenger.AddListener(m_CLOSE_LOADING_POPUP, ClosePopup);
	}

	void OnDisable()
	{
		Messenger.RemoveListener(m_CLOSE_LOADING_POPUP, ClosePopup);
	}

	private void ClosePopup()
	{
		ChangeEnterStateOut();
	}
}
