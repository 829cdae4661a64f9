using UnityEngine;

/// <summary>
/// Owner of the game's only GoogleDocLocalizer. The language is the device's when its sheet exists
/// under Resources/Languages, else EN. Language answers through the same localizer.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
	// Application.systemLanguage (nom Unity) -> code de langue, par paires
	private static readonly string[] m_SYSTEM_LANGUAGES = {
		"Afrikaans", "AF", "Arabic", "AR", "Basque", "EU", "Belarusian", "BE", "Bulgarian", "BG", "Catalan", "CA",
		"Chinese", "ZH", "Czech", "CS", "Danish", "DA", "Dutch", "NL", "English", "EN", "Estonian", "ET",
		"Faroese", "FO", "Finnish", "FI", "French", "FR", "German", "DE", "Greek", "EL", "Hebrew", "HE",
		"Hugarian", "HU", "Hungarian", "HU", "Icelandic", "IS", "Indonesian", "ID", "Italian", "IT", "Japanese", "JA",
		"Korean", "KO", "Latvian", "LV", "Lithuanian", "LT", "Norwegian", "NO", "Polish", "PL", "Portuguese", "PT",
		"Romanian", "RO", "Russian", "RU", "SerboCroatian", "SH", "Slovak", "SK", "Slovenian", "SL", "Spanish", "ES",
		"Swedish", "SV", "Thai", "TH", "Turkish", "TR", "Ukrainian", "UK", "Vietnamese", "VI" };

	private static GoogleDocLocalizer m_Localizer;
	private static LanguageCode m_CurrentLanguage = LanguageCode.EN;

	public static LocalizationManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		InitLocalizer();
	}

	public string GetString(string i_Key)
	{
		return InitLocalizer().Get(i_Key);
	}

	public static LanguageCode CurrentLanguage
	{
		get { InitLocalizer(); return m_CurrentLanguage; }
	}

	// Cree le localizer au premier usage et charge la langue choisie
	public static GoogleDocLocalizer InitLocalizer()
	{
		if (m_Localizer == null)
		{
			m_Localizer = new GoogleDocLocalizer();
			string l_Device = string.Empty;
			string l_SystemName = Application.systemLanguage.ToString();
			for (int i = 0; i < m_SYSTEM_LANGUAGES.Length; i += 2)
			{
				if (m_SYSTEM_LANGUAGES[i] == l_SystemName)
				{
					l_Device = m_SYSTEM_LANGUAGES[i + 1];
				}
			}
			if (System.Array.IndexOf(m_Localizer.GetAllLanguages(), l_Device) >= 0)
			{
				m_CurrentLanguage = (LanguageCode)System.Enum.Parse(typeof(LanguageCode), l_Device);
			}
			m_Localizer.SwitchLanguage(m_CurrentLanguage);
			Debug.Log("LocalizationManager: language " + m_CurrentLanguage + " (" + string.Join(",", m_Localizer.GetAllLanguages()) + ")");
		}
		return m_Localizer;
	}
}
