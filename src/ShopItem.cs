/*
 * Asset data for one shop entry: its name, cost text and premium flag.
 */
using UnityEngine;

public class ShopItem : ScriptableObject
{
	public string m_Name;
	public string m_Cost;
	public bool m_Premium;
}
