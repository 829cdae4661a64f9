/// <summary>
/// Les succes en donnees simples: un objet et sa quantite a atteindre, ou un niveau a finir.
/// Le nom sert de cle dans le profil et de suffixe de la cle de langue "id_Achievement_".
/// </summary>
public static class AchievementConfig
{
	public enum TYPE
	{
		QUANTITY_BASED,
		LEVEL_COMPLETION,
	}

	public enum ITEM
	{
		BOMBED,			// 5 morts ou plus dans une explosion de TNT
		MANY_DIE,
		TUTO,			// tutoriels finis
		IDOL_PICK,		// total des idoles trouvees
		TIMER,			// secondes pour finir un niveau (au plus le but)
		UNHURT,
		UNLOCK_GAME,	// dernier niveau fini
		THIEFALIVE,
		THIEFKILL,
		FLIP,			// niveau fini sans retournement
	}

	public class Achievement
	{
		public string m_Name;
		private TYPE m_Type;
		private ITEM m_Item;
		private int m_Goal;

		public Achievement(string i_Name, TYPE i_Type, ITEM i_Item, int i_Goal)
		{
			m_Name = i_Name;
			m_Type = i_Type;
			m_Item = i_Item;
			m_Goal = i_Goal;
		}

		public bool IsMet(TYPE i_Type, object i_Data)
		{
			if (i_Type != m_Type)
				return false;

			if (m_Type == TYPE.LEVEL_COMPLETION)
				return ((LevelCompletionStruct)i_Data).m_Level >= m_Goal;

			QuantityBasedStruct l_Data = (QuantityBasedStruct)i_Data;
			if (l_Data.m_Item != m_Item)
				return false;
			// Le chrono doit rester sous le but, les autres quantites l'atteindre
			return m_Item == ITEM.TIMER ? l_Data.m_Quantity <= m_Goal : l_Data.m_Quantity >= m_Goal;
		}
	}

	static Achievement Quantity(string i_Name, ITEM i_Item, int i_Goal)
	{
		return new Achievement(i_Name, TYPE.QUANTITY_BASED, i_Item, i_Goal);
	}

	static Achievement Level(string i_Name, int i_Level)
	{
		return new Achievement(i_Name, TYPE.LEVEL_COMPLETION, default(ITEM), i_Level);	// l'objet ne compte pas
	}

	public static readonly Achievement[] m_Achievements = new Achievement[]
	{
		Quantity("BOMBED", ITEM.BOMBED, 1),
		Quantity("MANY_DIE", ITEM.MANY_DIE, 1),
		Quantity("TUTO", ITEM.TUTO, 1),
		Quantity("IDOL_PICK_1", ITEM.IDOL_PICK, 1),
		Quantity("IDOL_PICK_30", ITEM.IDOL_PICK, 30),
		Quantity("TIMER_30", ITEM.TIMER, 30),
		Quantity("UNHURT", ITEM.UNHURT, 1),
		Quantity("UNLOCK_GAME", ITEM.UNLOCK_GAME, 1),
		Quantity("THIEFALIVE", ITEM.THIEFALIVE, 1),
		Quantity("THIEFKILL", ITEM.THIEFKILL, 1),
		Quantity("FLIP", ITEM.FLIP, 1),
		Level("LEVEL_5", 5),
		Level("LEVEL_10", 10),
		Level("LEVEL_15", 15),
	};
}
