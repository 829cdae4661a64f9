using UnityEngine;

/* 
 	Abstract class that defines a translation/localization object mapping entry strings in memory
	to create HUD labels.
 */
public abstract class StringLocalizer
{
	/// <summary>
	/// Languages the localizer can switch to, as code strings.
	/// </summary>
	public abstract string[] GetAllLanguages();
	
	public abstract void SwitchLanguage(LanguageCode i_Code);
	
	/// <summary>
	/// Looks up a key in the current language.
	/// </summary>
	public abstract string Get(string i_Key);
}
