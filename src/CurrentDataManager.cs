/*
 * Keeps the game's level and section data: fixed layout data parsed from a bundled XML asset, and
 * player progress kept in an XML file under Application.persistentDataPath. On Awake the fixed
 * data is parsed first, then the progress file is created from a default asset, or loaded and,
 * when its version attribute differs from the default's, rewritten to the default's section and
 * level counts and loaded again. Static and dynamic entries are stored in arrays indexed by each
 * entry's ID attribute, and the CurrentSection and CurrentLevel indices select the matching entry
 * from both. SaveDynamicCurrentDataXml recomputes the idol and score totals from the per-level
 * data and then rewrites the whole progress file. A separate set of per-run score values is stored
 * by tempScoreScore and read back through read-only properties.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Fabric;

using XmlTool;

/// <summary>
/// Reached through the static Instance property, which points to the first instance to run Awake.
/// </summary>
public class CurrentDataManager : MonoBehaviour
{
    //----------------------------------
    //--------- STATIC DATA ------------
    //----------------------------------
    public const int m_MAX_IDOL_BY_LVL = 3;

    //----------------------------------
    //-------- DYNAMIC DATA ------------
    //----------------------------------
    public const string			m_DYNAMIC_XML_NAME				= "DynamicCurrentData.xml";
    /// <summary>
    /// Taken from the progress file's numberOfSection attribute on every dynamic load, then used as
    /// the upper clamp in the CurrentSection setter and as the count written on save.
    /// </summary>
    public static int			m_MAX_SECTION;
    public static int			m_MAX_LEVEL_BY_SECTION			= 5;
    /// <summary>
    /// Taken from the progress file's numberOfLevel attribute on every dynamic load, and used as
    /// the upper clamp in the CurrentLevel setter.
    /// </summary>
    public static int			m_MAX_LEVEL;

    /// <summary>
    /// Set only when it is still null, so later instances run Awake and load data but are not
    /// reachable through Instance.
    /// </summary>
    private static CurrentDataManager m_Instance;

    /// <summary>
    /// Parsed by LoadStaticCurrentDataXml; the root needs "Sections" and "Levels" children, each
    /// with a count attribute.
    /// </summary>
    public TextAsset m_StaticXmlContent;
    /// <summary>
    /// Written to disk as-is when no progress file exists; its version attribute and section and
    /// level counts also drive the upgrade in CreateXmlIfNotExist.
    /// </summary>
    public TextAsset m_DefaultDynamicXmlContent;

    /// <summary>
    /// Static and dynamic arrays are both filled by ID, so slot i of each describes the same
    /// section, and the Current* properties read both with the same index.
    /// </summary>
    private StaticSectionInfo[] m_StaticSectionList;
    private DynamicSectionInfo[] m_DynamicSectionList;

    private StaticLevelInfo[] m_StaticLevelList;
    private DynamicLevelInfo[] m_DynamicLevelList;

    /// <summary>
    /// Awake sets this to -1, so a section must be assigned before CurrentStaticSectionInfo or
    /// CurrentDynamicSectionInfo is read.
    /// </summary>
    private int m_CurrentSection;
    private int m_CurrentLevel;
    private int m_CurrentVersion;
    private int m_TotalNumberOfIdol;
    private int m_TotalBestScore;

    public int m_IdolCollected;
    /// <summary>
    /// This and the fields below hold the last run's results; they are written only by
    /// tempScoreScore.
    /// </summary>
    private float m_TrapScore;
    private float m_TrapScoreMult;
    private float m_CollectableScore;
    private float m_CollectableScoreMult;
    private float m_TimeScore;
    private float m_TimeScoreMult;
    private bool[] m_LastIdolList;


    //INIT CurrentDataManager
    void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }

        // -1 means no section is selected yet; level 0 is a valid index from the start.
        m_CurrentSection = -1;
        m_CurrentLevel = 0;
        m_TotalNumberOfIdol = 0;
        m_TotalBestScore = 0;

        // Static data is parsed before the progress file is created or loaded.
        LoadStaticCurrentDataXml();
        CreateXmlIfNotExist();
    }

    public void LoadStaticCurrentDataXml()
    {
        XmlParser lFileParser = new XmlParser();
        XmlNode lFileXmlData = lFileParser.Parse(m_StaticXmlContent.text);
        XmlNode lSectionNode = lFileXmlData.GetChild("Sections");
        XmlNode lLevelNode = lFileXmlData.GetChild("Levels");

        List<XmlNode> lSectionList = lSectionNode.GetChildList();
        List<XmlNode> lLevelList = lLevelNode.GetChildList();

        // Array sizes come from these count attributes, not from how many child nodes exist; a
        // slot no node fills stays null.
        int lNumberOfSection = lSectionNode.GetAttributeAsInt("numberOfSection");
        int lNumberOfLevel = lLevelNode.GetAttributeAsInt("numberOfLevel");

        m_StaticSectionList = new StaticSectionInfo[lNumberOfSection];
        m_StaticLevelList = new StaticLevelInfo[lNumberOfLevel];

        int lCurrentID = 0;

        foreach (XmlNode lSection in lSectionList)
        {
            // Each node lands at the index given by its ID attribute, in any order; an ID equal to
            // or above the declared count is skipped, so with numberOfSection 4 a node with ID 4
            // is dropped.
            lCurrentID = lSection.GetAttributeAsInt("ID");
            if (lCurrentID < lNumberOfSection)
            {
                m_StaticSectionList[lCurrentID] = new StaticSectionInfo(lSection.GetAttributeAsInt("sectionID"), lSection.GetAttributeAsInt("worldID"), lSection.GetAttributeAsInt("firstLevel"), lSection.GetAttributeAsInt("lastLevel"), lSection.GetAttribute("descriptionTexture"), lSection.GetAttribute("levelSelectorTexture"), lSection.GetAttribute("panelTexture"), lSection.GetAttribute("headerTexture"), lSection.GetAttribute("relicName"));
            }
        }

        lCurrentID = 0;

        foreach (XmlNode lLevel in lLevelList)
        {
            lCurrentID = lLevel.GetAttributeAsInt("ID");
            if (lCurrentID < lNumberOfLevel)
            {
                // The three per-idol threshold attributes are packed into one StaticIdolInfo, in
                // first, second, third order.
                m_StaticLevelList[lCurrentID] = new StaticLevelInfo(lLevel.GetAttributeAsInt("levelID"), lLevel.GetAttributeAsInt("idolNeeded"), lLevel.GetAttributeAsFloat("goalTime"), lLevel.GetAttributeAsInt("destructibleTrap"), lLevel.GetAttribute("levelName"), new StaticIdolInfo(lLevel.GetAttributeAsInt("valueNeededFirstIdol"), lLevel.GetAttributeAsInt("valueNeededSecondIdol"), lLevel.GetAttributeAsInt("valueNeededThirdIdol")),lLevel.GetAttributeAsBool("isATreasure"));
            }
        }
    }

    public void LoadDynamicCurrentDataXml()
    {
        // The same path is built here, in SaveDynamicCurrentDataXml, CreateXmlIfNotExist and
        // UpdateDynamicXml, so all four read or write one file.
        StreamReader lReadXml = new StreamReader(Application.persistentDataPath + "/" + m_DYNAMIC_XML_NAME);

        XmlParser lFileParser = new XmlParser();
        XmlNode lFileXmlData = lFileParser.Parse(lReadXml.ReadToEnd());

        // Kept so SaveDynamicCurrentDataXml writes the same version back.
        m_CurrentVersion = lFileXmlData.GetAttributeAsInt("version");

        XmlNode lOverallNode = lFileXmlData.GetChild("Overall");
        XmlNode lSectionNode = lFileXmlData.GetChild("Sections");
        XmlNode lLevelNode = lFileXmlData.GetChild("Levels");

        // These static limits are replaced on every load, so they always match the last loaded
        // progress file rather than the static asset.
        m_MAX_SECTION = lSectionNode.GetAttributeAsInt("numberOfSection");
        m_MAX_LEVEL = lLevelNode.GetAttributeAsInt("numberOfLevel");

        List<XmlNode> lSectionList = lSectionNode.GetChildList();
        List<XmlNode> lLevelList = lLevelNode.GetChildList();

        m_DynamicSectionList = new DynamicSectionInfo[m_MAX_SECTION];
        m_DynamicLevelList = new DynamicLevelInfo[m_MAX_LEVEL];

        // Totals are taken as stored in the file; they are recomputed only in
        // SaveDynamicCurrentDataXml.
        m_TotalNumberOfIdol = lOverallNode.GetAttributeAsInt("totalNumberOfIdol");
        m_TotalBestScore = lOverallNode.GetAttributeAsInt("totalBestScore");

        int lCurrentID = 0;

        foreach (XmlNode lSection in lSectionList)
        {
            lCurrentID = lSection.GetAttributeAsInt("ID");
            if (lCurrentID < m_MAX_SECTION)
            {
                // DynamicSectionInfo's constructor clears isComplete when isUnlock is false, so a
                // locked section never loads as complete.
                m_DynamicSectionList[lCurrentID] = new DynamicSectionInfo(lSection.GetAttributeAsBool("isUnlock"), lSection.GetAttributeAsBool("isComplete"), lSection.GetAttributeAsBool("isPlayed"));
            }
        }

        lCurrentID = 0;

        foreach (XmlNode lLevel in lLevelList)
        {
            lCurrentID = lLevel.GetAttributeAsInt("ID");
            if (lCurrentID < m_MAX_LEVEL)
            {
                // The three idol flags become one DynamicIdolInfo; the same
                // locked-means-not-complete rule is applied by DynamicLevelInfo's constructor.
                m_DynamicLevelList[lCurrentID] = new DynamicLevelInfo(lLevel.GetAttributeAsInt("bestScore"), lLevel.GetAttributeAsFloat("bestTime"), new DynamicIdolInfo(lLevel.GetAttributeAsBool("isFirstIdolFounded"), lLevel.GetAttributeAsBool("isSecondIdolFounded"), lLevel.GetAttributeAsBool("isThirdIdolFounded")), lLevel.GetAttributeAsBool("isUnlock"), lLevel.GetAttributeAsBool("isComplete"), lLevel.GetAttributeAsBool("isPlayed"));
            }
        }

        lReadXml.Close();
    }

    public void SaveDynamicCurrentDataXml()
    {
        // Totals are rebuilt from the per-level data so the Overall line always matches the Level
        // lines, whatever TotalBestScore or TotalNumberOfIdol were set to in between.
        resetTotalBestScore();
        resetTotalIdol();

        // File.CreateText truncates any existing file, so the whole document is rewritten on every
        // save.
        using (StreamWriter lWriteXml = File.CreateText(Application.persistentDataPath + "/" + m_DYNAMIC_XML_NAME))
        {
            // The version written back is the one loaded (or the default's after an upgrade), so
            // the next start sees no mismatch unless the default asset's version changes.
            lWriteXml.WriteLine("<DynamicCurrentData version=\"" + m_CurrentVersion + "\">");

            lWriteXml.WriteLine(string.Empty);
            lWriteXml.WriteLine("\t<Overall totalNumberOfIdol=\"" + m_TotalNumberOfIdol + "\" totalBestScore=\"" + m_TotalBestScore + "\"/>");

            lWriteXml.WriteLine(string.Empty);

			int i;
			// The loop runs over the array that was loaded, whose length equals m_MAX_SECTION
			// after LoadDynamicCurrentDataXml.
			int lUpperBound = m_DynamicSectionList.Length;
            lWriteXml.WriteLine("\t<Sections numberOfSection=\"" + m_MAX_SECTION + "\">");
			for (i = 0; i < lUpperBound; i++)
			{
                lWriteXml.WriteLine("\t\t<Section ID=\"" + i + "\" isUnlock=\"" + m_DynamicSectionList[i].IsUnlock + "\" isComplete=\"" + m_DynamicSectionList[i].IsComplete + "\" isPlayed=\"" + m_DynamicSectionList[i].IsPlayed + "\"/>");
			}
            lWriteXml.WriteLine("\t</Sections>");

            lWriteXml.WriteLine(string.Empty);
			int j;
			int lUpperBound2 = m_DynamicLevelList.Length;
            lWriteXml.WriteLine("\t<Levels numberOfLevel=\"" + m_MAX_LEVEL + "\">");
			for (j = 0; j < lUpperBound2; j++)
			{
                // Booleans are concatenated through ToString, so they are written as "True" or
                // "False"; the attribute names match those read in LoadDynamicCurrentDataXml.
                lWriteXml.WriteLine("\t\t<Level ID=\"" + j + "\" bestScore=\"" + m_DynamicLevelList[j].BestScore + "\" bestTime=\"" + m_DynamicLevelList[j].BestTime + "\" isFirstIdolFounded=\"" + m_DynamicLevelList[j].CurrentIdolInfo.IsFirstIdolFounded + "\" isSecondIdolFounded=\"" + m_DynamicLevelList[j].CurrentIdolInfo.IsSecondIdolFounded + "\" isThirdIdolFounded=\"" + m_DynamicLevelList[j].CurrentIdolInfo.IsThirdIdolFounded + "\" isUnlock=\"" + m_DynamicLevelList[j].IsUnlock + "\" isComplete=\"" + m_DynamicLevelList[j].IsComplete + "\" isPlayed=\"" + m_DynamicLevelList[j].IsPlayed + "\"/>");
			}
            lWriteXml.WriteLine("\t</Levels>");

            lWriteXml.WriteLine(string.Empty);
            lWriteXml.WriteLine(string.Empty);
            lWriteXml.WriteLine("</DynamicCurrentData>");
        }
    }

    /// <summary>
    /// Sums BestScore over every level; for three levels with scores 120, 0 and 300 the total
    /// becomes 420.
    /// </summary>
    public void resetTotalBestScore()
    {
        int i;
	    int lUpperBound = DynamicLevelList.Length;

        m_TotalBestScore = 0;

	    for (i = 0; i < lUpperBound; i++)
        {
            m_TotalBestScore += DynamicLevelList[i].BestScore;
	    }
    }

    /// <summary>
    /// Sums found idols over every level; levels with two, zero and three idols found give a total
    /// of 5.
    /// </summary>
    public void resetTotalIdol()
    {
        int i;
        int lUpperBound = DynamicLevelList.Length;

        m_TotalNumberOfIdol = 0;

            for (i = 0; i < lUpperBound; i++)
            {
                m_TotalNumberOfIdol += DynamicLevelList[i].CurrentIdolInfo.NumberIdolFounded;
            }
    }

    #region FUNCTION OF DATA
    /// <summary>
    /// Stores one run's score parts and idol results for later reading through TrapScore,
    /// LastIdolList and the other read-only properties; nothing here touches the saved progress.
    /// </summary>
    public void tempScoreScore(float i_TrapScore, float i_TrapScoreMult, float i_CollectableScore, float i_CollectableScoreMult, float i_TimeScore, float i_TimeScoreMult, bool[] lastIdolList, int i_IdolCollected)
    {

        m_TrapScore = i_TrapScore;
        m_TrapScoreMult = i_TrapScoreMult;
        m_CollectableScore = i_CollectableScore;
        m_CollectableScoreMult = i_CollectableScoreMult;
        m_TimeScore = i_TimeScore;
        m_TimeScoreMult = i_TimeScoreMult;
        m_LastIdolList = new bool[3];
        // The caller's array reference is kept, so later changes the caller makes to that array
        // show through LastIdolList.
        m_LastIdolList = lastIdolList;
        m_IdolCollected = i_IdolCollected;
    }
    #endregion
    #region STRUCT_1-SECTION_INFO
    #region STATIC_INFO
    /// <summary>
    /// Layout data for one section: its level range, world, texture names and relic name, all
    /// read-only after construction.
    /// </summary>
    public class StaticSectionInfo
    {
        private int m_Section_ID;
        private int m_World_ID;
        private int m_Fisrt_Level;
        private int m_Last_Level;
        private string m_Description_Texture;
        private string m_LevelSelector_Texture;
        private string m_Panel_Texture;
        private string m_Header_Texture;
        private string m_Relic_Name;

        public StaticSectionInfo(int i_Section_ID, int i_World_ID, int i_First_Level, int i_Last_Level, string i_Description_Texture, string i_LevelSelector_Texture, string i_Panel_Texture, string i_Header_Texture, string i_Relic_Name)
        {
            m_Section_ID = i_Section_ID;
            m_World_ID = i_World_ID;
            m_Fisrt_Level = i_First_Level;
            m_Last_Level = i_Last_Level;
            m_Description_Texture = i_Description_Texture;
            m_LevelSelector_Texture = i_LevelSelector_Texture;
            m_Panel_Texture = i_Panel_Texture;
            m_Header_Texture = i_Header_Texture;
            m_Relic_Name = i_Relic_Name;
        }

        public int SectionID
        {
            get { return m_Section_ID; }
        }
        public int WorldID
        {
            get { return m_World_ID; }
        }
        public int FirstLevel
        {
            get { return m_Fisrt_Level; }
        }
        /// <summary>
        /// With FirstLevel 5 and LastLevel 10 this returns 9.
        /// </summary>
        public int NextToLastLevel
        {
            get { return m_Last_Level - 1; }
        }
        public int LastLevel
        {
            get { return m_Last_Level; }
        }
        /// <summary>
        /// With FirstLevel 5 and LastLevel 10 this returns 5.
        /// </summary>
        public int NumberOfLevel
        {
            get { return m_Last_Level - m_Fisrt_Level; } //no +1 because "lastlevel" is reach only when the section is completed, so the last playable lvl != lastlevel
        }

        public string DescriptionTexture
        {
            get { return m_Description_Texture; }
        }

        public string LevelSelectorTexture
        {
            get { return m_LevelSelector_Texture; }
        }

        public string PanelTexture
        {
            get { return m_Panel_Texture; }
        }

        public string HeaderTexture
        {
            get { return m_Header_Texture; }
        }

        public string RelicName
        {
            get { return m_Relic_Name; }
        }
    }
    #endregion
    #region DYNAMIC_INFO
    /// <summary>
    /// Player progress for one section, loaded from and saved to the progress file.
    /// </summary>
    public class DynamicSectionInfo
    {
        private bool m_IsUnlock;
        private bool m_IsComplete;
        private bool m_IsPlayed;

        public DynamicSectionInfo(bool i_IsUnlock, bool i_IsComplete, bool i_IsPlayed)
        {
            m_IsUnlock = i_IsUnlock;
            m_IsPlayed = i_IsPlayed;

            // A section that is not unlocked is never stored as complete, whatever the input says.
            if (m_IsUnlock == false && i_IsComplete == true)
            {
                m_IsComplete = false;
            }
            else
            {
                m_IsComplete = i_IsComplete;
            }
        }

        //--- GETTERS / SETTERS ---
        public bool IsUnlock
        {
            get { return m_IsUnlock; }
            set { m_IsUnlock = value; }
        }
        public bool IsComplete
        {
            get { return m_IsComplete; }
            // Because the setter checks the current unlock flag, IsUnlock must be set to true
            // before IsComplete; otherwise the value is dropped and only a log line is written.
            set { if (m_IsUnlock == true) m_IsComplete = value; else Debug.Log("SectionInfo.IsComplete cannot be change because m_IsUnlock is false."); }
        }
        public bool IsPlayed
        {
            get { return m_IsPlayed; }
            set { m_IsPlayed = value; }
        }
    }
    #endregion
    #endregion

    #region STRUCT_2-LEVEL_INFO
    /// <summary>
    /// Fixed data for one level as read from the static asset; every member is read-only.
    /// </summary>
    public class StaticLevelInfo
    {
        #region VARIABLES_LEVEL
        private int m_Level_ID;
        private int m_Idol_Needed;		//needed for going to the next level, can be less that the number of idolList, but never more!
        private float m_Goal_Time;		//+Bonus if the time is in the goal_time
        private int m_Destructible_Trap; //Number of destructible trap in the level.
        private string m_Level_Name;	//for the ingame scene.
        private StaticIdolInfo m_Idol_Info;

        /// <summary>
        /// Comes from the isATreasure attribute; exposed as IsATreasure.
        /// </summary>
        private bool m_IsATraesure;
        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Arguments arrive in the order LoadStaticCurrentDataXml reads the attributes.
        /// </summary>
        public StaticLevelInfo(int i_Level_ID, int i_Idol_Needed, float i_Goal_Time, int i_Destructible_Trap, string i_Level_Name, StaticIdolInfo i_Idol_Info, bool i_IsATreasure)
        {
            m_Level_ID = i_Level_ID;
            m_Idol_Needed = i_Idol_Needed;
            m_Goal_Time = i_Goal_Time;
            m_Destructible_Trap = i_Destructible_Trap;
            m_Level_Name = i_Level_Name;
            m_Idol_Info = i_Idol_Info;

            m_IsATraesure = i_IsATreasure;
        }
        #endregion

        //--- GETTERS / SETTERS ---
        public int LevelID
        {
            get { return m_Level_ID; }
        }
        public int IdolNeeded
        {
            get { return m_Idol_Needed; }
        }
        public float GoalTime
        {
            get { return m_Goal_Time; }
        }
        public int DestructibleTrap
        {
            get { return m_Destructible_Trap; }
        }
        public string LevelName
        {
            get { return m_Level_Name; }
        }
        public StaticIdolInfo IdolInfo
        {
            get { return m_Idol_Info; }
        }
        public bool IsATreasure
        {
            get { return m_IsATraesure; }
        }
    }

    /// <summary>
    /// Player progress for one level; the save writes every property back as one Level line.
    /// </summary>
    public class DynamicLevelInfo
    {
        #region VARIABLES
        private int m_Best_Score;					//is saved at the end of a level.
        private float m_Best_Time;					//is saved at the end of a level.
        private bool m_IsATraesure;
        private bool m_IsUnlock;					//if the player have unlock the level
        private bool m_IsComplete;					//if the player complete the level with all the idolList
        private bool m_IsPlayed;					//if the level has been played at least once
        private DynamicIdolInfo m_Idol_Info;
        #endregion

        #region CONSTRUCTOR
        public DynamicLevelInfo(int i_Best_Score, float i_Best_Time, DynamicIdolInfo i_Idol_Info, bool i_IsUnlock, bool i_IsComplete, bool i_IsPlayed)
        {
            m_Best_Score = i_Best_Score;
            m_Best_Time = i_Best_Time;
            m_Idol_Info = i_Idol_Info;
            m_IsUnlock = i_IsUnlock;
            m_IsPlayed = i_IsPlayed;

            // Same rule as DynamicSectionInfo: a level that is not unlocked is never stored as
            // complete.
            if (m_IsUnlock == false && i_IsComplete == true)
            {
                m_IsComplete = false;
            }
            else
            {
                m_IsComplete = i_IsComplete;
            }
        }
        #endregion

        //--- GETTERS / SETTERS ---
        public int BestScore
        {
            get { return m_Best_Score; }
            set { m_Best_Score = value; }
        }
        public float BestTime
        {
            get { return m_Best_Time; }
            set { m_Best_Time = value; }
        }
        public DynamicIdolInfo CurrentIdolInfo
        {
            get { return m_Idol_Info; }
            set { m_Idol_Info = value; }
        }
        public bool IsUnlock
        {
            get { return m_IsUnlock; }
            set { m_IsUnlock = value; }
        }
        public bool IsComplete
        {
            get { return m_IsComplete; }
            // Setting this on a locked level has no effect beyond the log line, so unlock first.
            set { if (m_IsUnlock == true) m_IsComplete = value; else Debug.Log("LevelInfo.IsComplete cannot be change because m_IsUnlock is false."); }
        }
        public bool IsPlayed
        {
            get { return m_IsPlayed; }
            set { m_IsPlayed = value; }
        }
    }
    #endregion

    #region STRUCT_3-IDOL_INFO
    /// <summary>
    /// The three per-level idol thresholds, held both as separate fields and as a three-element
    /// array in first, second, third order.
    /// </summary>
    public class StaticIdolInfo
    {
        #region VARIABLES
        private int m_ValueNeededFirstIdol;
        private int m_ValueNeededSecondIdol;
        private int m_ValueNeededThirdIdol;
        private int[] m_ValueNeededList;
        #endregion

        #region CONSTRUCTOR
        public StaticIdolInfo(int i_ValueNeededFirstIdol, int i_ValueNeededSecondIdol, int i_ValueNeededThirdIdol)
        {
            m_ValueNeededFirstIdol = i_ValueNeededFirstIdol;
            m_ValueNeededSecondIdol = i_ValueNeededSecondIdol;
            m_ValueNeededThirdIdol = i_ValueNeededThirdIdol;
            m_ValueNeededList = new int[3];
            m_ValueNeededList[0] = m_ValueNeededFirstIdol;
            m_ValueNeededList[1] = m_ValueNeededSecondIdol;
            m_ValueNeededList[2] = m_ValueNeededThirdIdol;
        }
        #endregion

        //--- GETTERS / SETTERS ---
        public int ValueNeededFirstIdol
        {
            get { return m_ValueNeededFirstIdol; }
        }
        public int ValueNeededSecondIdol
        {
            get { return m_ValueNeededSecondIdol; }
        }
        public int ValueNeededThirdIdol
        {
            get { return m_ValueNeededThirdIdol; }
        }
        /// <summary>
        /// Returns the stored array itself, so writing into it changes this list but not the three
        /// separate ValueNeeded properties.
        /// </summary>
        public int[] ValueNeededList
        {
            get { return m_ValueNeededList; }
        }
    }

    /// <summary>
    /// Found flags for a level's three idols; the save writes each flag as its own attribute.
    /// </summary>
    public class DynamicIdolInfo
    {
        #region VARIABLES
        private bool m_IsFirstIdolFounded;	//if the player have found the  1st idol in the level
        private bool m_IsSecondIdolFounded;	//if the player have found the  2nd idol in the level
        private bool m_IsThirdIdolFounded;  //if the player have found the  3rd idol in the level
        #endregion

        #region CONSTRUCTOR
        public DynamicIdolInfo(bool i_IsFirstIdolFounded, bool i_IsSecondIdolFounded, bool i_IsThirdIdolFounded)
        {
            m_IsFirstIdolFounded = i_IsFirstIdolFounded;
            m_IsSecondIdolFounded = i_IsSecondIdolFounded;
            m_IsThirdIdolFounded = i_IsThirdIdolFounded;
        }
        #endregion

        //--- GETTERS / SETTERS ---
        public bool IsFirstIdolFounded
        {
            get { return m_IsFirstIdolFounded; }
            set { m_IsFirstIdolFounded = value; }
        }

        public bool IsSecondIdolFounded
        {
            get { return m_IsSecondIdolFounded; }
            set { m_IsSecondIdolFounded = value; }
        }

        public bool IsThirdIdolFounded
        {
            get { return m_IsThirdIdolFounded; }
            set { m_IsThirdIdolFounded = value; }
        }

        /// <summary>
        /// Builds a new array on every read, so changing the returned array does not change the
        /// stored flags.
        /// </summary>
        public bool[] IdolFoundedList
        {
            get
            {
                bool[] lSaveIdol = new bool[3];
                lSaveIdol[0] = m_IsFirstIdolFounded;
                lSaveIdol[1] = m_IsSecondIdolFounded;
                lSaveIdol[2] = m_IsThirdIdolFounded;

                return lSaveIdol;
            }
        }

        /// <summary>
        /// Counts the true flags, from 0 to 3; true, false, true gives 2.
        /// </summary>
        public int NumberIdolFounded
        {
            get
            {
                int lNumberIdolFounded = 0;

                if (m_IsFirstIdolFounded == true)
                {
                    ++lNumberIdolFounded;
                }
                if (m_IsSecondIdolFounded == true)
                {
                    ++lNumberIdolFounded;
                }
                if (m_IsThirdIdolFounded == true)
                {
                    ++lNumberIdolFounded;
                }

                return lNumberIdolFounded;
            }
        }
    }
    #endregion

    public static CurrentDataManager Instance
    {
        get { return m_Instance; }
    }

    /// <summary>
    /// Values at or above m_MAX_SECTION are clamped to the last section; with m_MAX_SECTION 6,
    /// setting 9 stores 5. Values below zero pass through unchanged.
    /// </summary>
    public int CurrentSection
    {
        get { return m_CurrentSection; }
        set
        {
            if (value >= m_MAX_SECTION)
            {
                value = m_MAX_SECTION - 1;
            }
            m_CurrentSection = value;
        }
    }

    /// <summary>
    /// Same clamping against m_MAX_LEVEL: with 20 levels, setting 25 stores 19.
    /// </summary>
    public int CurrentLevel
    {
        get { return m_CurrentLevel; }
        set
        {
            if (value >= m_MAX_LEVEL)
            {
                value = m_MAX_LEVEL - 1;
            }
            m_CurrentLevel = value;
        }
    }

    /// <summary>
    /// Direct writes here are replaced by the recomputed sum at the next SaveDynamicCurrentDataXml.
    /// </summary>
    public int TotalNumberOfIdol
    {
        get { return m_TotalNumberOfIdol; }
        set { m_TotalNumberOfIdol = value; }
    }

    public int TotalBestScore
    {
        get { return m_TotalBestScore; }
        set { m_TotalBestScore = value; }
    }

    public bool IsFullGameUnlock
    {
        get { return true; }
        set { }
    }

    #region 
    /// <summary>
    /// These read-only values are 0 and LastIdolList is null until tempScoreScore has been called.
    /// </summary>
    public float TrapScore
    {
        get { return m_TrapScore; }
    }

    public float TrapScoreMult
    {
        get { return m_TrapScoreMult; }
    }

    public float CollectableScore
    {
        get { return m_CollectableScore; }
    }

    public float CollectableScoreMult
    {
        get { return m_CollectableScoreMult; }
    }

    public float TimeScore
    {
        get { return m_TimeScore; }
    }

    public float TimeScoreMult
    {
        get { return m_TimeScoreMult; }
    }

    public bool[] LastIdolList
    {
        get { return m_LastIdolList; }
    }

    #endregion

    //STATIC DATA
    public StaticSectionInfo[] StaticSectionList
    {
        get { return m_StaticSectionList; }
    }
    /// <summary>
    /// Indexed by CurrentSection, so a section must be selected after Awake's -1 before reading
    /// this.
    /// </summary>
    public StaticSectionInfo CurrentStaticSectionInfo
    {
        get { return m_StaticSectionList[m_CurrentSection]; }
    }
    public StaticLevelInfo[] StaticLevelList
    {
        get { return m_StaticLevelList; }
    }
    /// <summary>
    /// Indexed by CurrentLevel, which starts at 0.
    /// </summary>
    public StaticLevelInfo CurrentStaticLevelInfo
    {
        get { return m_StaticLevelList[m_CurrentLevel]; }
    }

    //DYNAMIC DATA
    public DynamicSectionInfo[] DynamicSectionList
    {
        get { return m_DynamicSectionList; }
    }
    /// <summary>
    /// Uses the same index as CurrentStaticSectionInfo, so both describe the same section.
    /// </summary>
    public DynamicSectionInfo CurrentDynamicSectionInfo
    {
        get { return m_DynamicSectionList[m_CurrentSection]; }
    }
    public DynamicLevelInfo[] DynamicLevelList
    {
        get { return m_DynamicLevelList; }
    }
    /// <summary>
    /// Uses the same index as CurrentStaticLevelInfo, so both describe the same level.
    /// </summary>
    public DynamicLevelInfo CurrentDynamicLevelInfo
    {
        get { return m_DynamicLevelList[m_CurrentLevel]; }
    }

    /// <summary>
    /// Makes sure a progress file exists and is loaded, and brings it to the default asset's layout
    /// when versions differ.
    /// </summary>
    private void CreateXmlIfNotExist()
    {
        if (!File.Exists(Application.persistentDataPath + "/" + m_DYNAMIC_XML_NAME))
        {
            using (StreamWriter lWriter = File.CreateText(Application.persistentDataPath + "/" + m_DYNAMIC_XML_NAME))
            {
                // A first start gets the default content unchanged, and that content is then
                // loaded like any saved file.
                lWriter.WriteLine(m_DefaultDynamicXmlContent.text);
            }

            LoadDynamicCurrentDataXml();
        }
        else
        {
            // Loading first puts the old save's sections, levels and totals in memory, which
            // UpdateDynamicXml copies from.
            LoadDynamicCurrentDataXml();

            int lVersionCur = 0;
            int lVersionNew = 0;

            // The file is parsed a second time here only to read its version attribute.
            StreamReader lReadXml = new StreamReader(Application.persistentDataPath + "/" + m_DYNAMIC_XML_NAME);
            XmlParser lFileParser = new XmlParser();
            XmlNode lFileXmlData = lFileParser.Parse(lReadXml.ReadToEnd());
            
            lVersionCur = lFileXmlData.GetAttributeAsInt("version");
            
            lReadXml.Close();
            lReadXml = null;
            lFileParser = null;
            lFileXmlData = null;

            XmlParser lDefaultParser = new XmlParser();
            XmlNode lDefaultXmlData = lDefaultParser.Parse(m_DefaultDynamicXmlContent.text);
            lVersionNew = lDefaultXmlData.GetAttributeAsInt("version");

            // Any difference triggers the upgrade, whether the default's version is higher or
            // lower.
            if (lVersionCur != lVersionNew)
            {
                // Set before the rewrite so the upgraded file carries the default's version and no
                // further upgrade runs on the next start.
                m_CurrentVersion = lVersionNew;
                UpdateDynamicXml();
                // Reloaded so the arrays and m_MAX_SECTION and m_MAX_LEVEL reflect the new counts.
                LoadDynamicCurrentDataXml();
            }
        }
    }

    /// <summary>
    /// Rewrites the progress file with the default asset's section and level counts, keeping loaded
    /// progress for every index both have.
    /// </summary>
    private void UpdateDynamicXml()
    {
        XmlParser lFileParser = new XmlParser();
        XmlNode lFileXmlData = lFileParser.Parse(m_DefaultDynamicXmlContent.text);

        // Only the counts are taken from the default asset; its per-entry values are not used.
        int lXmlMaxSection = lFileXmlData.GetChild("Sections").GetAttributeAsInt("numberOfSection");
        int lXmlMaxLevel = lFileXmlData.GetChild("Levels").GetAttributeAsInt("numberOfLevel");

        using (StreamWriter lWriteXml = File.CreateText(Application.persistentDataPath + "/" + m_DYNAMIC_XML_NAME))
        {
            lWriteXml.WriteLine("<DynamicCurrentData version=\"" + m_CurrentVersion + "\">");

            lWriteXml.WriteLine(string.Empty);
            // Totals are copied from the loaded save as they were, not recomputed.
            lWriteXml.WriteLine("\t<Overall totalNumberOfIdol=\"" + m_TotalNumberOfIdol + "\" totalBestScore=\"" + m_TotalBestScore + "\"/>");

            lWriteXml.WriteLine(string.Empty);

            int i;
            int lUpperBound;

            // When the new default file has fewer sections than the loaded save, only the first
            // lXmlMaxSection entries are copied and the rest are dropped. Otherwise every loaded
            // entry is copied and the loop below pads with locked, unplayed sections up to the
            // new count.
            if (lXmlMaxSection < m_MAX_SECTION)
            {
                lUpperBound = lXmlMaxSection;
            }
            else
            {
                lUpperBound = m_DynamicSectionList.Length;
            }

            // The written count comes from the default asset, matching the number of Section lines
            // the two loops produce.
            lWriteXml.WriteLine("\t<Sections numberOfSection=\"" + lXmlMaxSection + "\">");
            for (i = 0; i < lUpperBound; ++i)
            {
                lWriteXml.WriteLine("\t\t<Section ID=\"" + i + "\" isUnlock=\"" + m_DynamicSectionList[i].IsUnlock + "\" isComplete=\"" + m_DynamicSectionList[i].IsComplete + "\" isPlayed=\"" + m_DynamicSectionList[i].IsPlayed + "\"/>");
            }
            // Continues from where the copy loop stopped, so indices stay contiguous from 0 to
            // lXmlMaxSection - 1.
            for (; i < lXmlMaxSection; ++i)
            {
                lWriteXml.WriteLine("\t\t<Section ID=\"" + i + "\" isUnlock=\"" + false + "\" isComplete=\"" + false + "\" isPlayed=\"" + false + "\"/>");
            }
            lWriteXml.WriteLine("\t</Sections>");

            lWriteXml.WriteLine(string.Empty);

            int lUpperBound2;

            // Same rule for levels: a save of 20 levels against a default of 25 copies 0 to 19 and
            // pads 20 to 24; against a default of 15 it copies only 0 to 14.
            if (lXmlMaxLevel < m_MAX_LEVEL)
            {
                lUpperBound2 = lXmlMaxLevel;
            }
            else
            {
                lUpperBound2 = m_DynamicLevelList.Length;
            }

            lWriteXml.WriteLine("\t<Levels numberOfLevel=\"" + lXmlMaxLevel + "\">");
            for (i = 0; i < lUpperBound2; ++i)
            {
                lWriteXml.WriteLine("\t\t<Level ID=\"" + i + "\" bestScore=\"" + m_DynamicLevelList[i].BestScore + "\" bestTime=\"" + m_DynamicLevelList[i].BestTime + "\" isFirstIdolFounded=\"" + m_DynamicLevelList[i].CurrentIdolInfo.IsFirstIdolFounded + "\" isSecondIdolFounded=\"" + m_DynamicLevelList[i].CurrentIdolInfo.IsSecondIdolFounded + "\" isThirdIdolFounded=\"" + m_DynamicLevelList[i].CurrentIdolInfo.IsThirdIdolFounded + "\" isUnlock=\"" + m_DynamicLevelList[i].IsUnlock + "\" isComplete=\"" + m_DynamicLevelList[i].IsComplete + "\" isPlayed=\"" + m_DynamicLevelList[i].IsPlayed + "\"/>");
            }
            for (; i < lXmlMaxLevel; ++i)
            {
                // Padded levels start with score and time 0, no idols found, locked, not complete
                // and not played.
                lWriteXml.WriteLine("\t\t<Level ID=\"" + i + "\" bestScore=\"" + 0 + "\" bestTime=\"" + 0 + "\" isFirstIdolFounded=\"" + false + "\" isSecondIdolFounded=\"" + false + "\" isThirdIdolFounded=\"" + false + "\" isUnlock=\"" + false + "\" isComplete=\"" + false + "\" isPlayed=\"" + false + "\"/>");
            }
            lWriteXml.WriteLine("\t</Levels>");

            lWriteXml.WriteLine(string.Empty);
            lWriteXml.WriteLine(string.Empty);
            lWriteXml.WriteLine("</DynamicCurrentData>");
        }
    }
}
