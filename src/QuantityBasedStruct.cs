/// <summary>
/// Donnee d'un succes a quantite: l'objet et la quantite atteinte (le niveau est facultatif).
/// </summary>
public struct QuantityBasedStruct
{
	public AchievementConfig.ITEM m_Item;
	public int m_Quantity;
	public int m_Level;

	public QuantityBasedStruct(AchievementConfig.ITEM i_Item, int i_Quantity) : this(i_Item, i_Quantity, -1) {}

	public QuantityBasedStruct(AchievementConfig.ITEM i_Item, int i_Quantity, int i_Level)
	{
		m_Item = i_Item;
		m_Quantity = i_Quantity;
		m_Level = i_Level;
	}
}
