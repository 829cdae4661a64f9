/*
 * Loads localized strings from XML text assets under Resources/Languages, one file per language
 * and numbered sheet. The constructor finds languages that have a sheet 0. SwitchLanguage parses
 * every consecutive sheet of one language into a per-sheet key/value table. Get looks keys up in
 * those tables, and it only returns translations after SwitchLanguage has run.
 */
using System.Collections;
using System.Collections.Generic;

/*
	Implementation of StringLocalizer for strings managed using Google Docs
 */
public class GoogleDocLocalizer : StringLocalizer
{
	private List<string> m_AvailableLanguages;
	private Dictionary<int, Hashtable> m_CurrentEntrySheets;
	
	// Creates a localizer and loads the available languages
	public GoogleDocLocalizer()
	{
		LoadAvailableLanguages();
	}
	
	// Iterate over the language codes to get the available languages
	private void LoadAvailableLanguages()
	{
		// The enum adapter is initialized before GetValues is enumerated.
		FpEnumAdapter<LanguageCode>.Initialize(new EnumListInitialization(Fp_LanguageCode.InitMethod));
		
		m_AvailableLanguages = new List<string>();
		
		foreach(LanguageCode code in FpEnumAdapter<LanguageCode>.GetValues())
		{
			// Only sheet 0 is probed, so a language with no sheet 0 is not listed, even if it has
			// other sheets.
			if(HasLanguageFile(code.ToString() + string.Empty, 0))
			{
				m_AvailableLanguages.Add(code.ToString() + string.Empty);
			}
		}
		UnityEngine.Resources.UnloadUnusedAssets();
	}
	
	// Returns the loaded languages
	public override string[] GetAllLanguages() { return m_AvailableLanguages.ToArray(); }
	
	// Change the used hashtable
	public override void SwitchLanguage(LanguageCode i_Code)
	{
		// A new dictionary is made, so the previous language's sheets are dropped.
		m_CurrentEntrySheets = new Dictionary<int, Hashtable>();
		
		XmlTool.XmlParser parser = new XmlTool.XmlParser();
		
		// Sheets are read from 0 upward and stop at the first missing index; with files _0, _1 and
		// _3, only sheets 0 and 1 load.
		for(int i=0; HasLanguageFile(i_Code.ToString() + string.Empty, i); i++)
		{
			m_CurrentEntrySheets[i] = new Hashtable();
			
			XmlTool.XmlNode node = parser.Parse(GetLanguageFileContents(i_Code, i));
			
			foreach (XmlTool.XmlNode Entry in node.GetChildList())
			{
				string key = Entry.GetAttribute("name");
				string value = Entry.GetElement();
				
				// A repeated name overwrites the earlier value, so the last entry wins.
				m_CurrentEntrySheets[i][key] = value;
			}
		}
	}
	
	public override string Get(string i_Key)
	{
		return Get(0, i_Key);
	}
	
	private bool HasLanguageFile(string i_Lang, int i_Sheet)
	{
		// Asset path is Languages/<code>_<sheet>, for example Languages/<code>_0.
		UnityEngine.TextAsset xml = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Languages/" + i_Lang + "_" + i_Sheet, typeof(UnityEngine.TextAsset));
		return (xml != null);
	}
	
	
	private string GetLanguageFileContents(LanguageCode i_Code, int i_Sheet)
	{
		UnityEngine.TextAsset xml = (UnityEngine.TextAsset)UnityEngine.Resources.Load("Languages/" + i_Code.ToString() + "_" + i_Sheet, typeof(UnityEngine.TextAsset));
		return xml.text;
	}
	
	// Returns the requested string
	public string Get(int i_Sheet, string i_Key)
	{
		// Before any SwitchLanguage, or for a sheet that was not loaded, the result is an empty
		// string.
		if (m_CurrentEntrySheets == null || !m_CurrentEntrySheets.ContainsKey(i_Sheet))
			return string.Empty;
		
		if (m_CurrentEntrySheets[i_Sheet].ContainsKey(i_Key))
			return (string)(m_CurrentEntrySheets[i_Sheet][i_Key]);
		
		// Known sheet but unknown key gives the key with a visible prefix, not empty text.
		return "MISSING LANG:" + i_Key;
	}
	
}
