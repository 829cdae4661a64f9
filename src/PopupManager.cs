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

	public void ShowPopup(ApplicationConfig.POPUP i_Popup)
	{
		Open(i_Popup.ToString());
	}

	/// <summary>
	/// Pose une question oui/non ; le popup appelle le callback de la reponse.
	/// i_Type (quit seulement) ne change rien a l'affichage.
	/// </summary>
	public static void AskConfirmation(MessageConfirm i_Message, ConfirmPopup.ConfirmType i_Type)
	{
		((ConfirmPopup)Instance.Open("ConfirmPopup")).SetMessage(i_Message);
	}

	private AbstractPopup Open(string i_Name)
	{
		Debug.Log("Popup: " + i_Name);
		popupOpen = true;
		AbstractPopup l_Popup = transform.Find(i_Name).GetComponent<AbstractPopup>();
		l_Popup.ShowPopup();
		return l_Popup;
	}
}
