/*
 * Shows a localized help screen whose scroll list is filled with one panel per help entry, adding
 * panels one per frame once UIManager exists and scrolling to the first panel after it is added.
 * Hiding clears the list, so each ShowScreen rebuilds it from m_RefPanel. The buttons lead back to
 * the main menu or on to the section screen.
 */
using UnityEngine;
using System.Collections;

public class HelpScreen : UIScreen
{
    #region ATTRIBUTE

    public SpriteText m_Title;
    public GameObject m_RefPanel;
    public UIScrollList m_ScrollList;
    public UIButton m_BackBtn;
    public UIButton m_PlayBtn;

    /// <summary>
    /// Number of panels built; each index is passed to the panel's SetInfos.
    /// </summary>
    public int m_HelpScrollListLength;

    #endregion

    #region INSTANCE

    protected override void OnDestroy()
    {
        m_Title = null;
        m_BackBtn = null;

        base.OnDestroy();
    }
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void UnlockScreen()
    {
        base.UnlockScreen();
    }

    #endregion

    #region SCREEN_METHOD


    public override void HideScreen()
    {
        // Clearing on hide avoids duplicate panels, since ShowScreen rebuilds the whole list every
        // time.
        m_ScrollList.ClearList(true);
        base.HideScreen();
    }

    public override void ShowScreen()
    {

        base.ShowScreen();
        m_Title.Text = LocalizationManager.Instance.GetString("id_HelpScreen_Title");
        m_BackBtn.Text = LocalizationManager.Instance.GetString("id_HelpScreen_Button_Back");
        m_PlayBtn.Text = LocalizationManager.Instance.GetString("id_GenericText_Start");

        InitList();
    }

    private void InitList()
    {
        StartCoroutine("InitDefaultListAsync");
    }

    IEnumerator InitDefaultListAsync()
    {
        // Panels are not built until UIManager's instance exists.
        while (UIManager.instance == null)
        {
            yield return 0;
        }

        for (int i = 0; i < m_HelpScrollListLength; i++)
        {
            // Yielding before each panel spreads instantiation over frames, one panel per frame.
            yield return 0;
            InitListAsync(i);

            if (i == 0)
            {
                // Runs right after panel 0 is added, so the list starts at the top.
                m_ScrollList.ScrollToItem(i, 0);
            }
        }
    }

    private void InitListAsync(int i_Index)
    {        
        GameObject l_Panel = Instantiate(m_RefPanel) as GameObject;

        HelpScrollListPanel l_Script = l_Panel.GetComponent<HelpScrollListPanel>();
        // The clone's style sheet is given this screen's camera before its infos are set.
        l_Script.m_MainStyleSheet.SetCameraRecursivly(mCamera);
        l_Script.SetInfos(i_Index);

        m_ScrollList.AddItem(l_Panel);
    }

    public void ButtonBackOnClick()
    {
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
        FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnBack, 0);
    }

    public void ButtonStartOnClick()
    {
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.SectionScreen);
        PlayButtonSfx();
    }
    
    #endregion
}
