using UnityEngine;

/// <summary>
/// Ouvre les popups. Ils sont les enfants de cet objet nommes comme les valeurs de ApplicationConfig.POPUP,
/// plus "ConfirmPopup" ; il reste d'une scene a l'autre.
/// </summary>
public class PopupManager : MonoBehaviour
{
	/// <summary>
	/// Ce que le popup de confirmation affiche et les reponses a appeler.
	/// </summary>
	public class MessageConfirm
	{
		public string s_Title;
		public string s_Message;
		public string s_TextBtnYes;
		public string s_TextBtnNo;
		public Callback s_CallBackYes;
		public Callback s_CallBackNo;
		/// <summary>
		/// Noms des messages de reponse (pour un ecouteur par SendMessage) ; les callbacks suffisent ici.
		/// </summary>
		public string s_MessageListenerConfirmYes;
		public string s_MessageListenerConfirmNo;
	}

	public static PopupManager Instance;

	/// <summary>
	/// Vrai tant qu'un popup est ouvert : le jeu (camera, physique, chrono) s'arrete.
	/// </summary>
	public bool popupOpen = false;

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

	public void ShowPopup(ApplicationConfig.POPUP i_Popup)
	{
		AbstractPopup l_Popup = GetPopup(i_Popup.ToString());
		if (l_Popup == null)
			return;

		Debug.Log("Popup: " + i_Popup);
		popupOpen = true;
		l_Popup.ShowPopup();
	}

	/// <summary>
	/// Pose une question oui/non ; le popup appelle le callback de la reponse.
	/// </summary>
	public static void AskConfirmation(MessageConfirm i_Message, ConfirmPopup.ConfirmType i_Type)
	{
		ConfirmPopup l_Popup = Instance.GetPopup("ConfirmPopup") as ConfirmPopup;
		if (l_Popup == null)
			return;

		Debug.Log("Popup: ConfirmPopup " + i_Type);
		Instance.popupOpen = true;
		l_Popup.SetMessage(i_Message, i_Type);
		l_Popup.ShowPopup();
	}

	private AbstractPopup GetPopup(string i_Name)
	{
		Transform l_Popup = transform.Find(i_Name);
		if (l_Popup == null)
		{
			Debug.LogError("PopupManager: no popup " + i_Name);
			return null;
		}
		return l_Popup.GetComponent<AbstractPopup>();
	}
}
