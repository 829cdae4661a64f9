/// <summary>
/// Donnee d'un succes de fin de niveau: le numero du niveau fini (a partir de 1).
/// </summary>
public struct LevelCompletionStruct
{
	public int m_Level;

	public LevelCompletionStruct(int i_Level)
	{
		m_Level = i_Level;
	}
}
