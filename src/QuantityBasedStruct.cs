/// <summary>
/// Donnee d'un succes a quantite: l'objet et la quantite atteinte.
/// </summary>
public struct QuantityBasedStruct
{
	public AchievementConfig.ITEM m_Item;
	public int m_Quantity;

	// i_Level: le niveau de l'appelant, aucun succes ne le lit
	public QuantityBasedStruct(AchievementConfig.ITEM i_Item, int i_Quantity, int i_Level = -1)
	{
		m_Item = i_Item;
		m_Quantity = i_Quantity;
	}
}
