/*
 * Drives whole user flows through Harness: boot a fresh save, enter a level from the menus, start
 * it, then check the scenes loaded, the chrono, the controls, flipping, pause, what victory saves,
 * section unlocking and the tutorial chain. Each test boots its own game. Start, Finish and
 * EnterTutorial read Harness.Data and the live singletons, so a boot must come first. Results are
 * read from objects that GameObject.Find returns (only active ones), from the log text collected
 * in Harness.Output, and from the progress file in the save folder, which is matched with regular
 * expressions.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LevelFlowTests
{
	static string Out { get { return Harness.Output.ToString(); } }
	static bool Active(string i_Path) { return GameObject.Find(i_Path) != null; }

	// the level opened and entered from the menus, the digger in, the start tap and the dead frames after it
	static void Start(int i_Level)
	{
		Harness.Enter(i_Level);
		Harness.Do("frames 60", "tap 480 320", "frames 20");
	}

	/// <summary>
	/// Returns only the opening tag of the level's element, with its attributes, from the file on
	/// disk, so it shows what was written rather than what the manager holds. If no element has
	/// that ID it returns an empty string. The pattern needs the attributes to follow the ID inside
	/// the same tag.
	/// </summary>
	static string Saved(int i_Level)
	{
		string l_Xml = File.ReadAllText(Path.Combine(Harness.Data, CurrentDataManager.m_DYNAMIC_XML_NAME));
		return Regex.Match(l_Xml, "<Level ID=\"" + i_Level + "\"[^>]*>").Value;
	}

	[Fact]
	public void SectionScreen_LoadsOnlyAnUnlockedLevel()
	{
		Harness.Boot();
		// In a fresh save, level 0 of section 1 and level 1 of section 0 are both locked, so
		// neither button may load a scene. The section is picked again before each level button.
		Harness.Do("send MainMenuScreen ButtonPlayOnClick", "send SectionScreen ButtonSectionOnClick 1", "send SectionScreen ButtonLevelOnClick 0",
			"send SectionScreen ButtonSectionOnClick 0", "send SectionScreen ButtonLevelOnClick 1");
		Assert.DoesNotContain("[Scene]", Out);

		// Level 0 is the one level open at first; it loads the first tutorial scene and sets the
		// current section and level to 0.
		Harness.Do("send SectionScreen ButtonLevelOnClick 0");
		Assert.Contains("[Scene] Aztec_TutorialLevel_01", Out);
		Assert.Equal(0, CurrentDataManager.Instance.CurrentSection);
		Assert.Equal(0, CurrentDataManager.Instance.CurrentLevel);
		Assert.Equal(GameMaster.TutorialType.Tuto_Rotating, Harness.Get<GameMaster>("GameMaster").mTutorialLevel);
	}

	[Fact]
	public void Chrono_RunsFromTheStartTap()
	{
		Harness.Boot();
		Harness.Enter(1);
		// A tap at 5 5 is not taken as the start tap: after 30 frames the timer is still 0 and the
		// tap-to-start prompt stays.
		Harness.Do("frames 60", "tap 5 5", "frames 30");
		Assert.Equal(0f, GameMaster.Instance.CurrentTimer);
		Assert.True(Active("HUDGameScreen/Content/TapToStart"));

		Transform l_Timer = HUDGameScreen.Instance.m_TimerVisual.transform;
		// The tap at 480 320 starts the run. 30 frames are expected to put between 0.9 and 1.2 s
		// on the timer, and the timer visual has turned.
		Harness.Do("tap 480 320", "frames 30");
		Assert.InRange(GameMaster.Instance.CurrentTimer, 0.9f, 1.2f);
		Assert.False(Active("HUDGameScreen/Content/TapToStart"));
		Assert.NotEqual(0f, l_Timer.localEulerAngles.z);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Control_TurnsTheLevel(bool i_Tilt)
	{
		Harness.Boot();
		Start(1);
		Assert.Equal(0f, GameMaster.Instance.transform.eulerAngles.z);
		// The level starts at 0 degrees. Either path turns gravity: a tilt after switching the HUD
		// to motion control, or a finger drag.
		if (i_Tilt)
			Harness.Do("send HUDGameScreen ButtonMotionOnOnClick", "tilt 1 0 0", "frames 5");
		else
			Harness.Do("drag 800 320 480 600 10", "frames 5");

		// a tilt to the right pulls right; a quarter turn of the finger turns the camera back, the level with the finger
		Assert.InRange(Physics.gravity.normalized.x * (i_Tilt ? 1 : -1), 0.8f, 1f);
		if (!i_Tilt)
			Assert.InRange(GameMaster.Instance.transform.eulerAngles.z, 240f, 300f);
	}

	// two fingers zoom within the level's limits; the profile keeps the zoom reached
	[Fact]
	public void Pinch_ZoomsWithinItsLimits_TheProfileKeepsIt()
	{
		Harness.Boot();
		Start(1);
		// The first pinch drives the zoom to 4.5. A short pinch the other way reaches 7, and a
		// longer one is expected to stop at 11.
		Harness.Do("pinch 480 320 100 500 60");
		Assert.Equal(4.5f, OptionsManager.Instance.mZoomLevel);
		Harness.Do("pinch 480 320 500 100 5");
		Assert.Equal(7f, OptionsManager.Instance.mZoomLevel, 3);
		Harness.Do("pinch 480 320 500 100 20");
		Assert.Equal(11f, OptionsManager.Instance.mZoomLevel);
		// Pause, quit to the menu, then confirm quitting from the main menu; after that the
		// profile file must hold the zoom of 11.
		Harness.Do("send HUDGameScreen ButtonPauseOnClick", "send PopupManager/PausePopup ButtonQuitOnClick", "frames 5", "send MainMenuScreen Button_BACK_OnClick", "send PopupManager/ConfirmPopup ButtonYesOnClick");
		Assert.Contains("zoomLevel=\"11\"", File.ReadAllText(Path.Combine(Harness.Data, ProfileManager.m_PROFILE_XML_NAME)));
	}

	[Fact]
	public void DoubleTap_FlipsTilesAndTheObjectsThatFollow()
	{
		Harness.Boot();
		Start(1);
		// a layout with no mesh under it (colliders only) flips too
		GameObject l_Bare = new GameObject("BareLayout");
		new GameObject("Front_Bare").transform.parent = l_Bare.transform;
		new GameObject("Back_Bare").transform.parent = l_Bare.transform;
		l_Bare.AddComponent<SwapLayoutOnFlip>();
		Assert.True(Active("Pit/Front_Pit") && Active("SwapLayout/Front_Layout") && Active("Gem_1"));
		Assert.False(Active("Pit/Back_Pit") || Active("SwapLayout/Back_Layout") || Active("Gem_3"));

		// Two taps with 10 frames between them are not a double tap, so the flip count stays 0.
		Harness.Do("tap 480 320", "frames 10", "tap 480 320", "frames 20");
		Assert.Equal(0, CameraController.Instance.FlipCount);

		// After Gem_2 is touched, two taps in the same step flip the level to its back. The back
		// tiles, props, faces, layouts and Gem_3 show, the front ones hide, and the probe mesh
		// uses the tile manager's back anchor.
		Harness.Do("touch Player Gem_2", "tap 480 320", "tap 480 320", "frames 20");
		Assert.Equal("Back", TileManager.Instance.CurrentFlip);
		Assert.Same(TileManager.Instance.oDefault_BackAchor, GameObject.Find("ProbeAnchor/Mesh").renderer.lightProbeAnchor);
		Assert.True(Active("World/Tiles/Back_Props") && Active("World/Tiles/Tile_Floor/Back_Face") && Active("Pit/Back_Pit") && Active("SwapLayout/Back_Layout") && Active("BareLayout/Back_Bare") && Active("Gem_3"));
		Assert.False(Active("World/Tiles/Front_Props") || Active("World/Tiles/Tile_Floor/Front_Face") || Active("Pit/Front_Pit") || Active("SwapLayout/Front_Layout") || Active("Gem_1"));

		// After 10 more frames a second double tap flips back to the front. Gem_2, taken earlier,
		// stays gone.
		Harness.Do("frames 10", "tap 480 320", "tap 480 320", "frames 20");
		Assert.Equal("Front", TileManager.Instance.CurrentFlip);
		Assert.True(Active("Pit/Front_Pit") && Active("Gem_1") && !Active("Gem_3") && !Active("Gem_2"));
	}

	[Fact]
	public void Pause_StopsTimeUntilResume_QuitGoesToMenu()
	{
		Harness.Boot();
		Start(1);
		// Escape pauses as the HUD button does: the popup opens, time scale drops to 0, the HUD
		// content moves to layer 31, and 30 frames leave the timer unchanged.
		Harness.Do("key Escape");
		Assert.Contains("[Log] Popup: PausePopup", Out);
		Assert.True(PopupManager.Instance.popupOpen);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(31, HUDGameScreen.Instance.mContent.gameObject.layer);
		float l_Time = GameMaster.Instance.CurrentTimer;
		Harness.Do("frames 30");
		Assert.Equal(l_Time, GameMaster.Instance.CurrentTimer);

		// Resume restores time scale 1 and layer 8 and hides the popup; 30 frames then add more
		// than 0.9 s to the timer.
		Harness.Do("send PopupManager/PausePopup ButtonResumeOnClick", "frames 30");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(PopupManager.Instance.popupOpen);
		Assert.False(Active("PopupManager/PausePopup"));
		Assert.Equal(8, HUDGameScreen.Instance.mContent.gameObject.layer);
		Assert.True(GameMaster.Instance.CurrentTimer > l_Time + 0.9f);

		// Quitting from the pause popup loads the MainMenu scene and removes the GameMaster. It
		// also leaves time scale at 1 with no popup open, although the game was paused when quit
		// was pressed.
		Harness.Do("send HUDGameScreen ButtonPauseOnClick", "send PopupManager/PausePopup ButtonQuitOnClick", "frames 2");
		Assert.Contains("[Scene] MainMenu", Out);
		Assert.True(Active("MainMenuScreen"));
		Assert.False(Active("GameMaster"));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(PopupManager.Instance.popupOpen);
	}

	// one run of level 1 to its relic and the victory screen; returns the saved line of the level
	static string Finish(bool i_Idol, int i_Wait)
	{
		Start(1);
		// Gem_1 is taken first because the idol only shows once its score is passed, as
		// LevelRulesTests checks.
		if (i_Idol)
			Harness.Do("touch Player Gem_1", "touch Player Idol_0");
		// i_Wait frames before the relic let the chrono run longer; the 150 frames after it let
		// the victory screen come up.
		Harness.Do("frames " + i_Wait, "touch Player Relic", "frames 150");
		Assert.True(Active("VictoryScreen"));
		return Saved(1);
	}

	static int Attr(string i_Line, string i_Name)
	{
		// Parses the digits of the first i_Name attribute in the line; for example,
		// bestScore="4200" gives 4200.
		return int.Parse(Regex.Match(i_Line, i_Name + "=\"(\\d+)\"").Groups[1].Value);
	}

	static string Texts(string i_Object)
	{
		string l_Text = "";
		// Passing true includes inactive texts. Each text is followed by a newline, so two texts
		// can be matched as consecutive lines.
		foreach (SpriteText t in GameObject.Find(i_Object).GetComponentsInChildren<SpriteText>(true))
			l_Text += t.Text + "\n";
		return l_Text;
	}

	[Fact]
	public void Relic_VictoryScreenSavesCompletionBestScoreAndUnlock()
	{
		Harness.Boot();

		// without an idol the level is complete but the next one stays locked (idolNeeded 1)
		string l_Run = Finish(false, 0);
		Assert.Contains("isComplete=\"True\"", l_Run);
		Assert.Contains("isUnlock=\"False\"", Saved(2));
		int l_First = Attr(l_Run, "bestScore");
		Assert.True(l_First > 0);
		// Escape on the victory screen must not open the pause popup; Continue then leaves the
		// screen.
		Harness.Do("key Escape", "send VictoryScreen ButtonContinueOnClick");
		Assert.DoesNotContain("PausePopup", Out);

		// The second run takes Gem_1 and Idol_0. Its score beats the first run's and becomes the
		// best, the idol opens level 2, and the texts show this run's total equal to the best with
		// one idol of three.
		l_Run = Finish(true, 0);
		int l_Best = Attr(l_Run, "bestScore");
		Assert.True(l_Best > l_First);
		Assert.Contains("isFirstIdolFounded=\"True\"", l_Run);
		Assert.Contains("isUnlock=\"True\"", Saved(2));
		Assert.Contains("Total: " + l_Best + " $\nBest score: " + l_Best + " $", Texts("VictoryScreen"));
		Assert.Contains("Idols: 1/3", Texts("VictoryScreen"));
		Harness.Do("send VictoryScreen ButtonContinueOnClick");

		// The third run waits 300 frames before the relic and takes no idol. The saved best stays
		// and is still shown as best, but the run's total is no longer that value.
		l_Run = Finish(false, 300);
		Assert.Equal(l_Best, Attr(l_Run, "bestScore"));
		Assert.Contains("Best score: " + l_Best + " $", Texts("VictoryScreen"));
		Assert.DoesNotContain("Total: " + l_Best + " $", Texts("VictoryScreen"));
	}

	[Theory]
	[InlineData(4)]
	[InlineData(14)]
	public void LastLevelOfASection_CompletesItAndOpensTheNext(int i_Level)
	{
		Harness.Boot();
		// Start unlocks a locked level in the save file and boots again. Level 4 is section 4/5 =
		// 0, button 4%5 = 4; level 14 is section 2, button 4.
		Start(i_Level);
		Harness.Do("touch Player Gem_1", "touch Player Gem_2", "touch Player Idol_0", "touch Player Relic", "frames 150");
		Assert.True(Active("VictoryScreen"));
		string l_Xml = File.ReadAllText(Path.Combine(Harness.Data, CurrentDataManager.m_DYNAMIC_XML_NAME));
		// After its last level the section must be both unlocked and complete. For level 4 that is
		// section 0, and section 1 and level 5 must open as well. Level 14 ends the last section,
		// so nothing further is checked.
		Assert.Contains("<Section ID=\"" + i_Level / 5 + "\" isUnlock=\"True\" isComplete=\"True\"", l_Xml);
		if (i_Level < 14)
		{
			Assert.Contains("<Section ID=\"" + (i_Level / 5 + 1) + "\" isUnlock=\"True\"", l_Xml);
			Assert.Contains("isUnlock=\"True\"", Saved(i_Level + 1));
		}
	}

	// a fresh game in the first tutorial level, up to the frame its tutorial runs
	static DynamicTutorialManager EnterTutorial()
	{
		Harness.Boot();
		Harness.Enter(0);
		// The loop steps one frame at a time, up to 90 frames, until the tutorial reports active.
		// It returns the manager either way and leaves the check to the caller.
		DynamicTutorialManager l_Tuto = DynamicTutorialManager.Instance;
		for (int i = 0; i < 90 && !l_Tuto.tutorialActive(); i++)
			Harness.Do("frames 1");
		return l_Tuto;
	}

	[Fact]
	public void Tutorial_LocksPermissionsDuringItsStepAndChainsToTheVictory()
	{
		DynamicTutorialManager l_Tuto = EnterTutorial();
		Assert.True(l_Tuto.tutorialActive());
		Assert.False(l_Tuto.canCollectGem() || l_Tuto.canCollectKey() || l_Tuto.canCollectRelic() || l_Tuto.canFall() || l_Tuto.canRotate() || l_Tuto.canFlip());
		// While the step runs, the push and the gem and relic touches change nothing, and the
		// pause button opens no popup.
		Harness.Do("push Player 0 -3 0", "touch Player Gem_1", "touch Player Relic", "send HUDGameScreen ButtonPauseOnClick");
		Assert.True(Active("Gem_1"));
		Assert.False(GameMaster.Instance.LevelFinish);
		Assert.DoesNotContain("PausePopup", Out);

		// the sequence ends (wait, complete): no tutorial, every action allowed; the digger held
		// meanwhile (a contact may wake it) gets its fall back
		Harness.Do("frames 1");
		Rigidbody l_Body = GameObject.Find("Player").rigidbody;
		Assert.True(l_Body.IsSleeping());
		l_Body.WakeUp();
		Harness.Do("frames 1");
		// -3 is exactly the y velocity of the push made while the step held the digger.
		Assert.Equal(-3f, l_Body.velocity.y);
		Assert.False(l_Tuto.tutorialActive());
		Assert.True(l_Tuto.canCollectGem() && l_Tuto.canCollectRelic() && l_Tuto.canFall());
		Harness.Do("touch Player Gem_1");
		Assert.False(Active("Gem_1"));

		// Taking the relic chains level 01 to 02 (the flipping tutorial) and 02 to 03 with no
		// victory screen between them. Only after 03 does the victory screen come, saving level 0
		// as complete and level 1 as open.
		Harness.Do("tap 480 320", "frames 20", "touch Player Relic", "frames 150");
		Assert.Contains("[Scene] Aztec_TutorialLevel_02", Out);
		Assert.Equal(GameMaster.TutorialType.Tuto_Flipping, GameMaster.Instance.mTutorialLevel);
		Harness.Do("frames 60", "touch Player Relic", "frames 150");
		Assert.Contains("[Scene] Aztec_TutorialLevel_03", Out);
		Assert.DoesNotContain("Screen: VictoryScreen", Out);
		Harness.Do("frames 60", "touch Player Relic", "frames 150");
		Assert.Contains("[Log] Screen: VictoryScreen", Out);
		Assert.Contains("isComplete=\"True\"", Saved(0));
		Assert.Contains("isUnlock=\"True\"", Saved(1));
	}

	// the tools of a running tutorial (held on its step, as a step waiting for a call holds it): an arrow sent to a final Y of 0 goes
	// to the top edge; hidden while it fades in, it stays hidden; a skip hides the motion tilt arrow too
	[Fact]
	public void Tutorial_ArrowsGoWhereAskedAndStayHiddenOnceHidden()
	{
		DynamicTutorialManager l_Tuto = EnterTutorial();
		// With the manager disabled its step does not advance, so the arrow can be driven by hand.
		l_Tuto.enabled = false;
		Harness.Do("frames 1", "send DynamicTutorialManager showArrowMotionTilt");
		TutorialArrow l_Arrow = Harness.Get<TutorialArrow>("Tuto_Arrow(Clone)");
		Transform l_Sprite = l_Arrow.oPackedSprite.transform;
		l_Arrow.ShowArrow(50, 50, 30, 0, 1, false, l_Tuto);
		Harness.Do("frames 70");
		// The expected point is 0.3 of the screen width along the top edge, turned into world
		// space by the HUD camera; x and y must match within 1e-3.
		Vector3 l_Top = HUDGameScreen.Instance.mCamera.ScreenToWorldPoint(new Vector3(0.3f * Screen.width, Screen.height, 0));
		Assert.True((new Vector2(l_Sprite.position.x, l_Sprite.position.y) - new Vector2(l_Top.x, l_Top.y)).magnitude < 1e-3f, "arrow at " + l_Sprite.position);

		l_Arrow.HideArrow(false);
		Harness.Do("frames 40");
		// Showing with a final Y of 20 and hiding at once, during the fade-in, must leave the
		// sprite parked far left (x below -1000) 70 frames later.
		l_Arrow.ShowArrow(50, 50, 30, 20, 1, false, l_Tuto);
		l_Arrow.HideArrow(false);
		Harness.Do("frames 70");
		Assert.True(l_Sprite.position.x < -1000f, "arrow at " + l_Sprite.position);

		Assert.True(Active("Tuto_Tilt(Clone)"));
		// The motion tilt arrow shown earlier stays until the skip message and is gone 40 frames
		// after it.
		Harness.Do("send DynamicTutorialManager doSkip", "frames 40");
		Assert.False(Active("Tuto_Tilt(Clone)"));
	}
}
