/// <summary>
/// Static front of LocalizationManager: the same localizer and language, no table of its own.
/// </summary>
public static class Language
{
	public static LanguageCode CurrentLanguage()
	{
		return LocalizationManager.CurrentLanguage;
	}

	public static string Get(string i_Key)
	{
		return LocalizationManager.InitLocalizer().Get(i_Key);
	}
}
