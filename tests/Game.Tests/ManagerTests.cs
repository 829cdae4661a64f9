/*
 * Tests the achievement, banner and sound managers by calling their methods right after a boot,
 * without playing a level. Achievements are fed as quantity notifications, banners are counted in
 * the log text, and sounds are read from the event manager's list of posted events and its volume
 * per event.
 */
using System.IO;
using System.Text.RegularExpressions;
using Fabric;
using UnityEngine;
using Xunit;
using S = FabricManagerExt.SoundEvent;

public class ManagerTests
{
	/// <summary>
	/// Counts literal occurrences; Regex.Escape keeps brackets and colons plain.
	/// </summary>
	static int Count(string i_Text) => Regex.Matches(Harness.Output.ToString(), Regex.Escape(i_Text)).Count;
	static void Notify(AchievementConfig.ITEM i_Item, int i_Quantity) => AchievementManager.Instance.Notify(AchievementConfig.TYPE.QUANTITY_BASED, new QuantityBasedStruct(i_Item, i_Quantity));
	static bool Posted(string i_Event, EventAction i_Action) => EventManager.Instance.Posted.Exists(e => e.Name == i_Event && e.Action == i_Action);

	[Fact]
	public void AchievementUnlocksOnceWithItsBannerAlsoAfterRestart()
	{
		Harness.Boot();
		// A quantity of 1 unlocks the first idol achievement, shows its banner and writes it to
		// the profile; 2 unlocks nothing new.
		Notify(AchievementConfig.ITEM.IDOL_PICK, 1);
		Harness.Do("frames 1");
		Assert.Equal(1, Count("[Log] Notification: First idol found"));
		Assert.Contains("IDOL_PICK_1", File.ReadAllText(Path.Combine(Harness.Data, ProfileManager.m_PROFILE_XML_NAME)));
		Notify(AchievementConfig.ITEM.IDOL_PICK, 2);
		Harness.Do("frames 150");
		Assert.Equal(1, Count("[Log] Notification:"));

		// After a restart on the same save the achievement is loaded back, so notifying it again
		// shows no banner.
		Harness.Boot(Harness.Data);
		Notify(AchievementConfig.ITEM.IDOL_PICK, 1);
		Harness.Do("frames 150");
		Assert.Equal(0, Count("[Log] Notification:"));
		Assert.Contains("IDOL_PICK_1", ProfileManager.Instance.m_Achievements);
	}

	[Fact]
	public void BannersShowOneAtATime()
	{
		Harness.Boot();
		Notify(AchievementConfig.ITEM.TIMER, 45);	// slower than the 30 s goal: nothing
		// 30 unlocks both the 1-idol and the 30-idol achievements, but their banners come one
		// after the other.
		Notify(AchievementConfig.ITEM.IDOL_PICK, 30);
		Harness.Do("frames 1");
		Assert.Equal(1, Count("[Log] Notification:"));
		Assert.Equal(1, Count("[Log] Notification: First idol found"));
		Assert.Equal("First idol found", GameObject.Find("AchievementNotification(Clone)").GetComponentInChildren<SpriteText>().Text);
		// The second banner is not out 61 frames in but is out by 121, and by 271 frames no banner
		// object is left.
		Harness.Do("frames 60");
		Assert.Equal(1, Count("[Log] Notification:"));
		Harness.Do("frames 60");
		Assert.Equal(1, Count("[Log] Notification: Thirty idols found"));
		Harness.Do("frames 150");
		Assert.Equal(2, Count("[Log] Notification:"));
		Assert.Null(GameObject.Find("AchievementNotification(Clone)"));
		Assert.Equal(new[] { "IDOL_PICK_1", "IDOL_PICK_30" }, ProfileManager.Instance.m_Achievements);
	}

	[Fact]
	public void MusicAndEffectVolumesAreSeparateAndMuteSilencesGameSoundsOnly()
	{
		Harness.Boot();
		FabricManagerExt a = FabricManagerExt.Instance;
		a.AjustMusicVolume(0.4f);
		a.AjustSfxVolume(0.2f);
		// Muting game effects silences Fire but not the button click; unmuting brings Fire back to
		// the effect volume.
		a.MuteGameSfx(true);
		a.PlaySFX_2D(S.Fire);
		a.PlaySFX_2D(S.BtnClic);
		Assert.Equal(0.4f, EventManager.Instance.Volumes["MusicUI"]);
		Assert.Equal(0f, EventManager.Instance.Volumes["Fire"]);
		Assert.Equal(0.2f, EventManager.Instance.Volumes["BtnClic"]);
		a.MuteGameSfx(false);
		Assert.Equal(0.2f, EventManager.Instance.Volumes["Fire"]);
		Assert.Equal(0.4f, EventManager.Instance.Volumes["MusicUI"]);
		// A factor per event scales the effect volume: 0.2 × 0.5 = 0.1.
		a.ChangeVolume_2D(S.HeartBeat, 0.5f);
		a.PlaySFX_2D(S.HeartBeat);
		Assert.Equal(0.1f, EventManager.Instance.Volumes["HeartBeat"], 5);
	}

	[Fact]
	public void DelayedEffectWaitsAndPlayMusicStopsTheOtherMusic()
	{
		Harness.Boot();
		FabricManagerExt a = FabricManagerExt.Instance;
		a.PlaySFX_2D(S.DoorOpen, 0.5f);
		// At 12 frames the half-second delay has not run out; by 18 frames it has.
		Harness.Do("frames 12");
		Assert.False(Posted("DoorOpen", EventAction.PlaySound));
		Harness.Do("frames 6");
		Assert.True(Posted("DoorOpen", EventAction.PlaySound));

		int n = EventManager.Instance.Posted.Count;
		// With false, this call posts nothing.
		a.PlayMusic(S.MusicUI, false);
		Assert.Equal(n, EventManager.Instance.Posted.Count);
		// Starting the game music stops the menu music; starting it again posts a second play.
		a.PlayMusic(S.MusicGame);
		Assert.True(Posted("MusicUI", EventAction.StopSound));
		Assert.False(a.FindIfAtPlay(S.MusicUI));
		Assert.True(a.FindIfAtPlay(S.MusicGame));
		a.PlayMusic(S.MusicGame);
		Assert.Equal(2, EventManager.Instance.Posted.FindAll(e => e.Name == "MusicGame" && e.Action == EventAction.PlaySound).Count);
	}
}
