/*
 * Checks the menus through their button messages: navigation and back, the quit confirmation,
 * buying the full game, options, help pages, the section screen's unlock effect and the victory
 * text about new idols. Several tests boot again on the same save folder to check that choices are
 * written to the profile or progress file and read back at start. Sounds are checked by counting
 * events posted to the event manager.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static bool Shown(string i_Path) => GameObject.Find(i_Path) != null;
	/// <summary>
	/// Counts every click posted so far; tests compare the count before and after.
	/// </summary>
	static int Clicks() => Fabric.EventManager.Instance.Posted.FindAll(e => e.Name == "BtnClic" && e.Action == Fabric.EventAction.PlaySound).Count;
	static string ProfilePath => Path.Combine(Harness.Data, ProfileManager.m_PROFILE_XML_NAME);

	[Fact]
	public void MainMenuButtonsOpenTheirScreensAndBackReturns()
	{
		Harness.Boot();
		Assert.True(Shown("MainMenuScreen"));
		// Each entry names the main menu button, the screen it opens, and the object whose back
		// button returns to the menu; for the vault that object is ApplicationManager.
		foreach (string l_Go in new[] { "ButtonPlayOnClick SectionScreen SectionScreen", "ButtonOptionsOnClick OptionScreen OptionScreen", "ButtonHelpOnClick HelpScreen HelpScreen", "ButtonVaultOnClick VaultScreen ApplicationManager" })
		{
			string[] a = l_Go.Split(' ');
			Harness.Do("send MainMenuScreen " + a[0], "frames 1");
			// The new screen shows, the menu hides and the screen is named in the log; back
			// reverses all of it.
			Assert.True(Shown(a[1]));
			Assert.False(Shown("MainMenuScreen"));
			Assert.Contains("[Log] Screen: " + a[1], Harness.Output.ToString());
			Harness.Do("send " + a[2] + " ButtonBackOnClick", "frames 1");
			Assert.True(Shown("MainMenuScreen"));
			Assert.False(Shown(a[1]));
		}
	}

	[Fact]
	public void BackAsksToQuitNoKeepsRunningYesSavesAndQuits()
	{
		Harness.Boot();
		// The back button asks first: the confirm popup opens with its question and Yes label.
		Harness.Do("send MainMenuScreen Button_BACK_OnClick");
		ConfirmPopup l_Popup = Harness.Get<ConfirmPopup>("PopupManager/ConfirmPopup");
		Assert.Equal("Do you really want to quit?", l_Popup.m_Message.Text);
		Assert.Equal("Yes", l_Popup.m_YesBtn.Text);
		Assert.True(PopupManager.Instance.popupOpen);

		// No closes the popup, requests no quit and keeps the menu.
		Harness.Do("send PopupManager/ConfirmPopup ButtonNoOnClick", "frames 2");
		Assert.False(Application.QuitRequested);
		Assert.False(PopupManager.Instance.popupOpen);
		Assert.False(Shown("PopupManager/ConfirmPopup"));
		Assert.True(Shown("MainMenuScreen"));

		// The profile is deleted first, so its file existing after Yes shows the save on quit.
		File.Delete(ProfilePath);
		Harness.Do("send MainMenuScreen Button_BACK_OnClick", "send PopupManager/ConfirmPopup ButtonYesOnClick");
		Assert.True(Application.QuitRequested);
		Assert.True(File.Exists(ProfilePath));
	}

	[Fact]
	public void BuyStaysUnpaidUntilBillingReportsSuccess()
	{
		Harness.Boot();
		// Clearing Requests means only this button's purchase request is seen.
		GoogleIAB.Requests.Clear();
		Harness.Do("send MainMenuScreen ButtonBuyFullOnClick", "frames 5");
		Assert.Equal(new[] { "full_game" }, GoogleIAB.Requests);
		// a message with no value does not reach the billing handler, which takes one
		Program.Run("send PurchaseManager PurchaseSucceeded".Split(' '));
		Assert.False(ProgressionManager.Instance.m_FullGame);
		Assert.True(Shown("MainMenuScreen/Content/BuyFullGameBtn"));
		// Restarting still shows the game unpaid.
		Harness.Boot(Harness.Data);
		Assert.False(ProgressionManager.Instance.m_FullGame);

		// Only the billing success event pays: the flag is set, the buy button hidden and the
		// profile saved, and a restart keeps all of it.
		GoogleIABManager.RaisePurchaseSucceeded(new GooglePurchase("full_game"));
		Assert.True(ProgressionManager.Instance.m_FullGame);
		Assert.False(Shown("MainMenuScreen/Content/BuyFullGameBtn"));
		Assert.Contains("fullGame=\"True\"", File.ReadAllText(ProfilePath));
		Harness.Boot(Harness.Data);
		Assert.True(ProgressionManager.Instance.m_FullGame);
		Assert.False(Shown("MainMenuScreen/Content/BuyFullGameBtn"));
	}

	[Fact]
	public void OptionsAreAppliedSavedAndShownAgainAfterRestart()
	{
		Harness.Boot();
		// the control choice stays hidden until level 1 is complete
		Harness.Do("send MainMenuScreen ButtonOptionsOnClick");
		Assert.False(Shown("OptionScreen/Content/FingerBtn") || Shown("OptionScreen/Content/MotionBtn"));
		Harness.Do("send OptionScreen ButtonBackOnClick");
		// Marking level 1 unlocked and complete, then saving, makes the control choice appear.
		CurrentDataManager.Instance.DynamicLevelList[1].IsUnlock = true;
		CurrentDataManager.Instance.DynamicLevelList[1].IsComplete = true;
		CurrentDataManager.Instance.SaveDynamicCurrentDataXml();

		Harness.Do("send MainMenuScreen ButtonOptionsOnClick", "frames 30");
		// At first the motion button shows and the finger button does not.
		Assert.True(Shown("OptionScreen/Content/MotionBtn"));
		Assert.False(Shown("OptionScreen/Content/FingerBtn"));
		int l_Clicks = Clicks();
		// The sliders are set and motion control is chosen; the choice swaps the buttons, so the
		// finger one shows.
		Harness.Do("send OptionScreen/Content/SliderMusic Value 0.5", "send OptionScreen/Content/SliderSfx Value 0.3", "send OptionScreen/Content/SliderSfx Value 0.25", "send OptionScreen ButtonMotionOnOnClick");
		Assert.Equal(l_Clicks + 1, Clicks());	// one test click while the effects slider moves
		Assert.Equal(0.5f, OptionsManager.Instance.mVolume);
		Assert.Equal(0.25f, OptionsManager.Instance.mSoundFX);
		Assert.Equal(0.5f, Fabric.EventManager.Instance.Volumes["MusicUI"]);
		Assert.True(Shown("OptionScreen/Content/FingerBtn"));
		// Back plays at the new effect volume.
		Harness.Do("frames 30", "send OptionScreen ButtonBackOnClick");
		Assert.Equal(0.25f, Fabric.EventManager.Instance.Volumes["BtnBack"]);

		// After a restart the music volume is applied at boot. The options screen shows both
		// slider values, the accelerometer control (setting 2) and the finger button.
		Harness.Boot(Harness.Data);
		Assert.Equal(0.5f, Fabric.EventManager.Instance.Volumes["MusicUI"]);
		Harness.Do("send MainMenuScreen ButtonOptionsOnClick", "frames 1");
		Assert.Equal(0.25f, Fabric.EventManager.Instance.Volumes["BtnClic"]);
		Assert.Equal(0.5f, Harness.Get<UISlider>("OptionScreen/Content/SliderMusic").Value);
		Assert.Equal(0.25f, Harness.Get<UISlider>("OptionScreen/Content/SliderSfx").Value);
		Assert.Equal(CameraController.EControllerType.eControllerTypeAccelerometer, ProgressionManager.Instance.oPreferenceControlType);
		Assert.Equal(2f, OptionsManager.Instance.mCameraControllerSetting);
		Assert.True(Shown("OptionScreen/Content/FingerBtn"));
		Assert.False(Shown("OptionScreen/Content/MotionBtn"));
	}

	[Fact]
	public void HelpPagesHideTheirNoneEntries()
	{
		Harness.Boot();
		Harness.Do("send MainMenuScreen ButtonHelpOnClick", "frames 20");
		// The list holds 15 pages. No title may be MISSING, and no visible description may be
		// [none] or MISSING.
		UIScrollList l_List = Harness.Get<UIScrollList>("HelpScreen/Content/ScrollList");
		Assert.Equal(15, l_List.Count);
		for (int p = 0; p < l_List.Count; p++)
		{
			HelpScrollListPanel l_Page = l_List.GetItem(p).GetComponent<HelpScrollListPanel>();
			Assert.DoesNotContain("MISSING", l_Page.m_Title.Text);
			foreach (SpriteText l_Label in l_Page.m_Description)
				Assert.True(!l_Label.gameObject.activeSelf || (l_Label.Text != "[none]" && !l_Label.Text.StartsWith("MISSING")), "page " + p);
		}
		// page 1: text with picture, text without picture (widened), nothing
		HelpScrollListPanel l_Relics = l_List.GetItem(1).GetComponent<HelpScrollListPanel>();
		// On page 1, the first description has a picture with a texture, the second has none and
		// is widened to 85, and the third and its picture are hidden.
		Assert.Equal("Relics", l_Relics.m_Title.Text);
		Assert.True(l_Relics.m_Picture[0].gameObject.activeSelf);
		Assert.NotNull(l_Relics.m_Picture[0].renderer.material.GetTexture("_MainTex"));
		Assert.Equal("Each section hides its own relic.", l_Relics.m_Description[1].Text);
		Assert.False(l_Relics.m_Picture[1].gameObject.activeSelf);
		Assert.Equal(85f, l_Relics.m_Description[1].GetComponent<StyleSheet>().width);
		Assert.False(l_Relics.m_Description[2].gameObject.activeSelf || l_Relics.m_Picture[2].gameObject.activeSelf);

		// Opening help three times must still give 15 pages.
		Harness.Do("send HelpScreen ButtonBackOnClick", "send MainMenuScreen ButtonHelpOnClick", "frames 5", "send HelpScreen ButtonBackOnClick", "send MainMenuScreen ButtonHelpOnClick", "frames 20");
		Assert.Equal(15, l_List.Count);
	}

	// a section open and not yet played plays its unlock effect, its god ray on and the others off; once played, no more
	[Fact]
	public void SectionScreen_PlaysTheUnlockOfASectionNotYetPlayed()
	{
		const string l_Cards = "SectionScreen/Content/ScrollList/Section";
		int Unlocks() => Fabric.EventManager.Instance.Posted.FindAll(e => e.Name == "Unlock" && e.Action == Fabric.EventAction.PlaySound).Count;
		Harness.Boot();
		Harness.Do("send MainMenuScreen ButtonPlayOnClick", "frames 2");
		// On the first visit only section 0, open and not yet played, plays the unlock sound once,
		// shows its effect and emits its god ray; section 1 does neither.
		Assert.Equal(1, Unlocks());
		Assert.True(Shown(l_Cards + "0/FxUnlock") && Harness.Get<ParticleEmitter>(l_Cards + "0/FxGodRay").emit);
		Assert.False(Shown(l_Cards + "1/FxUnlock") || Harness.Get<ParticleEmitter>(l_Cards + "1/FxGodRay").emit);

		// Playing level 0 and quitting back marks section 0 as played, so reopening plays no
		// unlock and its effect is off.
		Harness.Do("send SectionScreen ButtonSectionOnClick 0", "send SectionScreen ButtonLevelOnClick 0", "frames 60",
			"send HUDGameScreen ButtonPauseOnClick", "send PopupManager/PausePopup ButtonQuitOnClick", "send MainMenuScreen ButtonPlayOnClick", "frames 2");
		Assert.Equal(1, Unlocks());
		Assert.False(Shown(l_Cards + "0/FxUnlock") || Harness.Get<ParticleEmitter>(l_Cards + "0/FxGodRay").emit);
	}

	// the victory screen tells how many of the run's idols were not found before: a replay with one more idol has one new
	[Fact]
	public void VictoryScreen_TellsTheNewIdolsOfTheRun()
	{
		Harness.Boot();
		// Each entry lists the idols to take, a bar, then the expected end of the score text.
		foreach (string l_Run in new[] { "Idol_0|Idols: 1/3 (1 new)", "Idol_0 Idol_1|Idols: 2/3 (1 new)" })
		{
			string[] l_Idols = l_Run.Split('|');
			Harness.Enter(1);
			// Both gems are taken first so that the idols show.
			Harness.Do("frames 60", "tap 480 320", "frames 20", "touch Player Gem_1", "touch Player Gem_2");
			foreach (string l_Idol in l_Idols[0].Split(' '))
				Harness.Do("touch Player " + l_Idol);
			Harness.Do("touch Player Relic", "frames 150");
			// After Idol_0 the text ends in 1/3 with one new; after Idol_0 and Idol_1 it ends in
			// 2/3, again with one new.
			Assert.EndsWith(l_Idols[1], Harness.Get<SpriteText>("VictoryScreen/Content/ScoreText").Text);
			Harness.Do("send VictoryScreen ButtonContinueOnClick");
		}
	}
}
