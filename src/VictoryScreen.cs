using UnityEngine;

/// <summary>
/// Fin de niveau : affiche les scores que GameMaster a laisses a CurrentDataManager, garde le meilleur,
/// ouvre la suite et sauve la progression.
/// </summary>
public class VictoryScreen : UIScreen
{
	public SpriteText m_Title;
	/// <summary>
	/// Detail : pieges, objets, temps (score x multiplicateur) et idoles prises.
	/// </summary>
	public SpriteText m_ScoreText;
	public SpriteText m_TotalText;
	public UIButton m_ContinueBtn;

	public override void ShowScreen()
	{
		base.ShowScreen();

		CurrentDataManager l_Data = CurrentDataManager.Instance;
		int l_Traps = (int)(l_Data.TrapScore * l_Data.TrapScoreMult);
		int l_Collectables = (int)(l_Data.CollectableScore * l_Data.CollectableScoreMult);
		int l_Time = (int)(l_Data.TimeScore * l_Data.TimeScoreMult);
		int l_Total = l_Traps + l_Collectables + l_Time;

		if (l_Total > l_Data.CurrentDynamicLevelInfo.BestScore)
		{
			l_Data.CurrentDynamicLevelInfo.BestScore = l_Total;
		}

		m_Title.Text = LocalizationManager.Instance.GetString("id_VictoryScreen_Title");
		m_ScoreText.Text = ScoreLine("id_VictoryScreen_Label_Traps", l_Data.TrapScore, l_Data.TrapScoreMult)
			+ ScoreLine("id_VictoryScreen_Label_Collectables", l_Data.CollectableScore, l_Data.CollectableScoreMult)
			+ ScoreLine("id_VictoryScreen_Label_Time", l_Data.TimeScore, l_Data.TimeScoreMult)
			+ LocalizationManager.Instance.GetString("id_VictoryScreen_Label_Idols") + ": " + l_Data.m_IdolCollected + "/" + CurrentDataManager.m_MAX_IDOL_BY_LVL
			+ " (" + NewIdolCount() + " " + LocalizationManager.Instance.GetString("id_VictoryScreen_Label_NewIdols") + ")";
		m_TotalText.Text = LocalizationManager.Instance.GetString("id_VictoryScreen_Label_Total") + ": " + l_Total + " $\n"
			+ LocalizationManager.Instance.GetString("id_VictoryScreen_Label_BestScore") + ": " + l_Data.CurrentDynamicLevelInfo.BestScore + " $";
		m_ContinueBtn.Text = LocalizationManager.Instance.GetString("id_VictoryScreen_Button_Continue");

		UnlockNext();
		l_Data.SaveDynamicCurrentDataXml();

		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.VicScrIn_1, 0f);
	}

	private string ScoreLine(string i_Key, float i_Score, float i_Mult)
	{
		return LocalizationManager.Instance.GetString(i_Key) + ": " + (int)i_Score + " x" + i_Mult + "\n";
	}

	/// <summary>
	/// Idoles trouvees ce passage et absentes de LastIdolList (celles d'avant, que GameMaster.EndLevel garde).
	/// </summary>
	private int NewIdolCount()
	{
		bool[] l_Found = CurrentDataManager.Instance.CurrentDynamicLevelInfo.CurrentIdolInfo.IdolFoundedList;
		int l_Count = 0;
		for (int i = 0; i < l_Found.Length; i++)
		{
			if (l_Found[i] && !CurrentDataManager.Instance.LastIdolList[i])
				l_Count++;
		}
		return l_Count;
	}

	/// <summary>
	/// Assez d'idoles (IdolNeeded du niveau) ouvrent le niveau suivant ; apres le dernier niveau
	/// d'une section, elle est finie et la suivante s'ouvre.
	/// </summary>
	private void UnlockNext()
	{
		CurrentDataManager l_Data = CurrentDataManager.Instance;
		if (l_Data.CurrentDynamicLevelInfo.CurrentIdolInfo.NumberIdolFounded < l_Data.CurrentStaticLevelInfo.IdolNeeded)
			return;

		int l_Next = l_Data.CurrentLevel + 1;
		if (l_Next < CurrentDataManager.m_MAX_LEVEL)
		{
			l_Data.DynamicLevelList[l_Next].IsUnlock = true;
		}

		if (l_Next >= l_Data.CurrentStaticSectionInfo.LastLevel)
		{
			l_Data.CurrentDynamicSectionInfo.IsComplete = true;
			if (l_Data.CurrentSection + 1 < CurrentDataManager.m_MAX_SECTION)
			{
				l_Data.DynamicSectionList[l_Data.CurrentSection + 1].IsUnlock = true;
			}
		}
	}

	/// <summary>
	/// Event: quitte le niveau pour l'ecran des sections.
	/// </summary>
	public void ButtonContinueOnClick()
	{
		PlayButtonSfx();
		ApplicationManager.Instance.BackToMenu(ApplicationConfig.SCREEN.SectionScreen);
	}
}
