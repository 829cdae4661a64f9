/*
 * Boots the game through Harness and checks how saved progress, localisation and the XML reader
 * behave. NewSave writes a progress file into a new temporary folder. Each test boots either on
 * such a folder or with no folder, changes values through CurrentDataManager and saves. It then
 * boots again on Harness.Data, so the checks read the values back from disk. Cdm and SavePath are
 * evaluated on every use, so after each boot they follow the current Instance and data folder. One
 * test switches the current culture and restores it in finally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using XmlTool;
using Xunit;

public class DataTests
{
	/// <summary>
	/// An expression-bodied property reads Instance anew on each use, so after a later Boot it
	/// gives whatever Instance is then.
	/// </summary>
	static CurrentDataManager Cdm => CurrentDataManager.Instance;
	static string SavePath => Path.Combine(Harness.Data, CurrentDataManager.m_DYNAMIC_XML_NAME);

	// a save folder: entries below i_Unlocked are unlocked, all are marked complete, level i scores 100*i
	static string NewSave(int i_Version, int i_Sections, int i_Levels, int i_Unlocked)
	{
		// Example: NewSave(1, 3, 15, 2) unlocks sections 0 and 1 and levels 0 and 1, locks the
		// rest, and gives level 3 bestScore 300.
		StringBuilder s = new StringBuilder("<DynamicCurrentData version=\"" + i_Version + "\"><Overall totalNumberOfIdol=\"0\" totalBestScore=\"0\"/>");
		s.Append("<Sections numberOfSection=\"" + i_Sections + "\">");
		for (int i = 0; i < i_Sections; i++)
			s.Append("<Section ID=\"" + i + "\" isUnlock=\"" + (i < i_Unlocked) + "\" isComplete=\"True\" isPlayed=\"True\"/>");
		s.Append("</Sections><Levels numberOfLevel=\"" + i_Levels + "\">");
		for (int i = 0; i < i_Levels; i++)
			s.Append("<Level ID=\"" + i + "\" bestScore=\"" + 100 * i + "\" bestTime=\"20.5\" isFirstIdolFounded=\"True\" isSecondIdolFounded=\"False\" isThirdIdolFounded=\"False\" isUnlock=\"" + (i < i_Unlocked) + "\" isComplete=\"True\" isPlayed=\"True\"/>");
		s.Append("</Levels></DynamicCurrentData>");
		// A GUID-named folder per call keeps each test's save apart from the others.
		string l_Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(l_Dir);
		File.WriteAllText(Path.Combine(l_Dir, CurrentDataManager.m_DYNAMIC_XML_NAME), s.ToString());
		return l_Dir;
	}

	[Fact]
	public void FirstStartWritesTheDefaultProgressAndTheNextStartReadsItBack()
	{
		Harness.Boot();
		string l_Default = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Data/DefaultDynamicCurrentData.xml"));
		Assert.Equal(l_Default.Trim(), File.ReadAllText(SavePath).Trim());
		Assert.True(Cdm.DynamicLevelList[0].IsUnlock);
		Assert.False(Cdm.DynamicLevelList[1].IsUnlock);

		// IsPlayed and the first idol are left unset here, so after the reload both are expected
		// false.
		CurrentDataManager.DynamicLevelInfo l = Cdm.DynamicLevelList[3];
		l.IsUnlock = true;
		l.IsComplete = true;
		l.BestScore = 1200;
		l.BestTime = 42.5f;
		l.CurrentIdolInfo.IsSecondIdolFounded = true;
		Cdm.DynamicSectionList[1].IsUnlock = true;
		Cdm.DynamicSectionList[0].IsComplete = true;
		Cdm.SaveDynamicCurrentDataXml();

		// Booting again on the same folder means every value checked below must have come from the
		// saved file.
		Harness.Boot(Harness.Data);
		l = Cdm.DynamicLevelList[3];
		Assert.True(l.IsUnlock && l.IsComplete && l.CurrentIdolInfo.IsSecondIdolFounded);
		Assert.False(l.CurrentIdolInfo.IsFirstIdolFounded || l.IsPlayed);
		Assert.Equal(1200, l.BestScore);
		Assert.Equal(42.5f, l.BestTime);
		Assert.True(Cdm.DynamicSectionList[1].IsUnlock);
		// The totals are expected to match what level 3 alone adds: its 1200 score and its one
		// idol, the second.
		Assert.Equal(1200, Cdm.TotalBestScore);
		Assert.Equal(1, Cdm.TotalNumberOfIdol);
		// the menu's ticker (first fact after ~11 s): complete sections
		Harness.Do("frames 340");
		// Only section 0 was marked complete, out of three sections, hence "1/3".
		Assert.Equal("1/3", Harness.Get<SpriteText>("MainMenuScreen/Content/InfoText").Text);
	}

	// an older save with fewer sections and levels, a newer one with more: both take the default's layout and version, progress kept
	[Theory]
	[InlineData(0, 2, 10)]
	[InlineData(7, 4, 17)]
	public void SaveOfAnotherVersionIsMigratedKeepingProgress(int i_Version, int i_Sections, int i_Levels)
	{
		// An unlock count of 99 covers every entry. For (0, 2, 10), section 2 and levels 10 to 14
		// are expected locked with score 0. For (7, 4, 17), section 3 and levels 15 and 16 are
		// expected dropped, with levels 0 to 14 keeping 100*i.
		Harness.Boot(NewSave(i_Version, i_Sections, i_Levels, 99));
		Assert.Equal(3, CurrentDataManager.m_MAX_SECTION);
		Assert.Equal(15, CurrentDataManager.m_MAX_LEVEL);
		Assert.Equal(3, Cdm.DynamicSectionList.Length);
		Assert.Equal(15, Cdm.DynamicLevelList.Length);
		for (int i = 0; i < 3; i++)
			Assert.Equal(i < i_Sections, Cdm.DynamicSectionList[i].IsUnlock && Cdm.DynamicSectionList[i].IsComplete);
		for (int i = 0; i < 15; i++)
		{
			CurrentDataManager.DynamicLevelInfo l = Cdm.DynamicLevelList[i];
			Assert.Equal(i < i_Levels, l.IsUnlock && l.IsComplete && l.IsPlayed && l.CurrentIdolInfo.IsFirstIdolFounded);
			Assert.Equal(i < i_Levels ? 100 * i : 0, l.BestScore);
			Assert.Equal(i < i_Levels ? 20.5f : 0f, l.BestTime);
		}
		XmlNode l_Saved = new XmlParser().Parse(File.ReadAllText(SavePath));
		// The rewritten file is expected to carry the default's version, which this test takes to
		// be 1.
		Assert.Equal(1, l_Saved.GetAttributeAsInt("version"));
		Assert.Equal(15, l_Saved.GetChild("Levels").GetChildList().Count);
		Assert.Equal(3, l_Saved.GetChild("Sections").GetChildList().Count);
	}

	[Fact]
	public void LockedLevelOrSectionIsNeverComplete()
	{
		// Every entry is written as complete. Only entries 0 and 1 are unlocked, so entries 2 and
		// up are expected to load as not complete.
		Harness.Boot(NewSave(1, 3, 15, 2));
		Assert.True(Cdm.DynamicLevelList[1].IsComplete && Cdm.DynamicSectionList[1].IsComplete);
		Assert.False(Cdm.DynamicLevelList[2].IsComplete || Cdm.DynamicSectionList[2].IsComplete);

		// Setting complete on a locked entry is expected to be refused and logged.
		Cdm.DynamicLevelList[5].IsComplete = true;
		Cdm.DynamicSectionList[2].IsComplete = true;
		Assert.False(Cdm.DynamicLevelList[5].IsComplete || Cdm.DynamicSectionList[2].IsComplete);
		Assert.Contains("[Log] LevelInfo.IsComplete cannot be change because m_IsUnlock is false.", Harness.Output.ToString());

		// The order matters: unlocking first lets the next IsComplete = true stick.
		Cdm.DynamicLevelList[5].IsUnlock = true;
		Cdm.DynamicLevelList[5].IsComplete = true;
		Assert.True(Cdm.DynamicLevelList[5].IsComplete);
	}

	[Fact]
	public void GameFindsEnglishAndShowsSheetTextsOrTheMissingMarker()
	{
		Harness.Boot();
		Assert.Equal(LanguageCode.EN, Language.CurrentLanguage());
		Assert.Contains("EN", LocalizationManager.InitLocalizer().GetAllLanguages());
		Assert.Equal("Play", Harness.Get<UIButton>("MainMenuScreen/Content/PlayBtn").Text);
		Assert.Equal("Options", Harness.Get<UIButton>("MainMenuScreen/Content/OptionsBtn").Text);
		Assert.Equal("Help", Harness.Get<UIButton>("MainMenuScreen/Content/HelpBtn").Text);
		// A missing key is expected to come back as "MISSING LANG:" plus the key, through both
		// lookups.
		Assert.Equal("MISSING LANG:id_NoSuchKey", LocalizationManager.Instance.GetString("id_NoSuchKey"));
		Assert.Equal("MISSING LANG:id_NoSuchKey", Language.Get("id_NoSuchKey"));
	}

	[Fact]
	public void XmlParserReadsWhatTheSaveWrites()
	{
		Harness.Boot();
		// 12.25 is exact in binary floating point, so the equality check below is exact. The same
		// holds for 42.5, 12.5 and 0.25.
		Cdm.DynamicLevelList[0].BestTime = 12.25f;
		Cdm.SaveDynamicCurrentDataXml();

		XmlParser p = new XmlParser(SavePath);
		// the file is closed once read: the next save may take it at once
		new FileStream(SavePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
		// The path gives the first Level child, which is level 0.
		XmlNode l_Level = p.GetNode("DynamicCurrentData/Levels/Level");
		Assert.Equal(12.25f, l_Level.GetAttributeAsFloat("bestTime"));
		Assert.True(l_Level.GetAttributeAsBool("isUnlock"));
		Assert.False(l_Level.GetAttributeAsBool("isComplete"));
		Assert.Same(p.GetRoot(), p.GetNode("DynamicCurrentData"));
		// A trailing slash is expected to still give the root.
		Assert.Same(p.GetRoot(), p.GetNode("DynamicCurrentData/"));
		Assert.Null(p.GetNode("Profile/Levels"));
		Assert.Null(p.GetNode("DynamicCurrentData/Nothing/Level"));
		// Missing attributes are expected to read as empty, 0, 0f and false.
		Assert.Equal(string.Empty, l_Level.GetAttribute("missing"));
		Assert.Equal(0, l_Level.GetAttributeAsInt("missing"));
		Assert.Equal(0f, l_Level.GetAttributeAsFloat("missing"));
		Assert.False(l_Level.GetAttributeAsBool("missing"));

		// Entities are decoded in a single pass, so "&amp;lt;" becomes "&lt;" and not "<". The
		// declaration and both comments are expected to be skipped, leaving "R&D" as the text and
		// e as the only child.
		XmlNode n = new XmlParser().Parse("<?xml version=\"1.0\"?><!-- c --><a t=\"&lt;b&gt; &quot;c&quot; &amp;lt;\">R&amp;D<!-- d --><e/></a>");
		Assert.Equal("<b> \"c\" &lt;", n.GetAttribute("t"));
		Assert.Equal("R&D", n.GetElement());
		Assert.Equal("e", n.GetChildList()[0].GetName());
	}

	// the save writes floats in the device's culture: a decimal comma must read back
	[Fact]
	public void SaveWrittenWithDecimalCommaReadsBack()
	{
		CultureInfo l_Culture = CultureInfo.CurrentCulture;
		// fr-FR writes the decimal separator as a comma, so 12.5 becomes "12,5".
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			Harness.Boot();
			Cdm.DynamicLevelList[0].BestTime = 12.5f;
			Cdm.SaveDynamicCurrentDataXml();
			// The options volume goes through ProfileManager's save, so a second kind of float is
			// checked under the same culture.
			OptionsManager.Instance.mVolume = 0.25f;
			ProfileManager.Instance.SaveGame();
			// This confirms that the comma really reached the file, so the read-back below tests
			// comma parsing.
			Assert.Contains("bestTime=\"12,5\"", File.ReadAllText(SavePath));
			Harness.Boot(Harness.Data);
			Assert.Equal(12.5f, Cdm.DynamicLevelList[0].BestTime);
			Assert.Equal(0.25f, OptionsManager.Instance.mVolume);
		}
		finally
		{
			// Restoring the culture keeps later code in this context from formatting and parsing
			// floats as fr-FR.
			CultureInfo.CurrentCulture = l_Culture;
		}
	}
}
