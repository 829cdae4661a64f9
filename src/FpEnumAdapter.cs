using System.Collections;
using System.Collections.Generic;

// Construit la liste des valeurs d'une enum.
public delegate IList EnumListInitialization();

/// <summary>
/// Keeps the values of enum T, as built once by the init method given to Initialize.
/// </summary>
public static class FpEnumAdapter<T>
{
	private static List<T> m_Values = new List<T>();

	public static void Initialize(EnumListInitialization i_Init)
	{
		m_Values = new List<T>();
		foreach (object l_Value in i_Init())
		{
			m_Values.Add((T)l_Value);
		}
	}

	public static List<T> GetValues()
	{
		return m_Values;
	}
}

public static class Fp_LanguageCode
{
	// Toutes les valeurs de LanguageCode, dans l'ordre de l'enum
	public static IList InitMethod()
	{
		return System.Enum.GetValues(typeof(LanguageCode));
	}
}
