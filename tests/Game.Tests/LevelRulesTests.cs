/*
 * Checks the rules of play inside level 1: score and bonuses, idols and their time windows, key
 * and door, lives and failing, which object kills which, crushing, TNT chains, traps, the
 * snowball, the gate and the blades. Most tests begin with Play, which boots a fresh save and
 * starts the level. They then fake contacts between named objects with touch commands, and set
 * speeds and positions beforehand with push or Place. Results are read from active objects, the
 * player's m_Hp, playing animations, GameMaster totals and the log text.
 */
using UnityEngine;
using Xunit;

public class LevelRulesTests
{
	// a plain level (no tutorial), the digger spawned and the first tap given
	static void Play()
	{
		Harness.Boot();
		Harness.Enter(1);
		Harness.Do("frames 60", "tap 480 320", "frames 20");
	}

	// the host's commands; a script error (logged as Unity would) fails the test too
	static bool On(string i_Name) { return GameObject.Find(i_Name) != null; }
	/// <summary>
	/// Reads the live player on each use; a new run starts at 2, as the retry check shows.
	/// </summary>
	static int Hp { get { return Harness.Get<InteractiveObjectPlayer>("Player").m_Hp; } }
	static string Log { get { return Harness.Output.ToString(); } }
	static T Get<T>(string i_Name) where T : Component { return Harness.Get<T>(i_Name); }

	static void Place(string i_Name, float x, float y)
	{
		GameObject.Find(i_Name).transform.position = new Vector3(x, y, 0);
	}

	[Fact]
	public void Gems_RaiseTheHudScore_AllGemsPlayTheBonus()
	{
		Play();
		// Each gem adds 1000, shown with a thousands separator; two gems of three do not start the
		// gem bonus.
		Harness.Do("touch Player Gem_1", "touch Player Gem_2");
		Assert.Equal("2,000 $", Get<SpriteText>("HUDGameScreen/Content/ScoreContainer/ScoreText").Text);
		Assert.False(Get<Animation>("HUDGameScreen/Content/BonusAnimation").IsPlaying("HUD_Bonus_GEM"));
		// the third gem lies on the back: a double tap flips the level
		Harness.Do("tap 480 320", "tap 480 320", "frames 20", "touch Player Gem_3");
		Assert.Equal(3000, GameMaster.Instance.TotalScore);
		Assert.True(Get<Animation>("HUDGameScreen/Content/BonusAnimation").IsPlaying("HUD_Bonus_GEM"));
		// the time bonus of a quick relic waits for the gem pop-up to end
		Harness.Do("frames 5", "touch Player Relic");
		// The relic is taken five frames after the third gem while the gem bonus still plays; 30
		// frames later the time bonus plays in its place.
		Assert.True(Get<Animation>("HUDGameScreen/Content/BonusAnimation").IsPlaying("HUD_Bonus_GEM"));
		Harness.Do("frames 30");
		Assert.True(Get<Animation>("HUDGameScreen/Content/BonusAnimation").IsPlaying("HUD_Bonus_TIME"));
	}

	[Fact]
	public void Idol_ShowsPastItsScore_TakenMarksTheHudAndTheLevel()
	{
		Play();
		Assert.False(On("Idol_0"));
		// One gem is enough to show idols 0 and 1, but not idol 2.
		Harness.Do("touch Player Gem_1");
		Assert.True(On("Idol_0") && On("Idol_1"));
		Assert.False(On("Idol_2"));
		Harness.Do("touch Player Idol_0", "frames 40");
		Assert.False(On("Idol_0"));
		Assert.True(Get<Animation>("HUDGameScreen/Content/HudIdol0").IsPlaying("HUD_IdolState_Collected"));
		// 1000 from the gem plus the idol gives 6000, so the idol is worth 5000 here.
		Assert.Equal(6000, GameMaster.Instance.TotalScore);
		// After the relic the level's first idol flag is set, the second is not, and the idol
		// total is 1.
		Harness.Do("touch Player Relic", "frames 150");
		Assert.True(CurrentDataManager.Instance.DynamicLevelList[1].CurrentIdolInfo.IsFirstIdolFounded);
		Assert.False(CurrentDataManager.Instance.DynamicLevelList[1].CurrentIdolInfo.IsSecondIdolFounded);
		Assert.Equal(1, CurrentDataManager.Instance.TotalNumberOfIdol);
	}

	// goal time 60 s: idol 0 may show until 3x, idol 1 until 2x, idol 2 until 1x
	[Theory]
	[InlineData(90, "01")]
	[InlineData(150, "0")]
	[InlineData(210, "")]
	public void Idols_ShowOnlyInTheirTimeWindow(int i_Seconds, string i_Shown)
	{
		Play();
		// Two half-second steps per second. 90 s (180 steps) is past idol 2's 60 s but within idol
		// 1's 120 s, so "01" shows. 150 s passes 120, leaving "0". 210 s passes idol 0's 180 s,
		// leaving none.
		for (int i = 0; i < i_Seconds * 2; i++)
			FrameLoop.Step(0.5f);
		// the gold-time flag forced on: only each idol's own lock (bUnderGoalTime) may keep it hidden
		GameMaster.Instance.UnderGoldTime = true;
		Harness.Do("touch Player Gem_1", "touch Player Gem_2");
		string l_Shown = "";
		for (int i = 0; i < 3; i++)
			if (On("Idol_" + i))
				l_Shown += i;
		Assert.Equal(i_Shown, l_Shown);
	}

	[Fact]
	public void Key_OpensItsDoor()
	{
		Play();
		// The door is still there after 30 frames; the key opens it within 90 frames and the door
		// sound is logged.
		Harness.Do("frames 30");
		Assert.True(On("Door"));
		Harness.Do("touch Player Key", "frames 90");
		Assert.False(On("Key"));
		Assert.False(On("Door"));
		Assert.Contains("[Audio] DoorOpen PlaySound", Log);
	}

	[Fact]
	public void Player_LosesLives_DiesToTheFailPopup_RetryReloads()
	{
		Play();
		GameMaster l_Level = GameMaster.Instance;
		// The first fire pit contact takes one life and plays the first life-hit animation.
		Harness.Do("touch FirePit Player");
		Assert.Equal(1, Hp);
		Assert.True(Get<Animation>("HUDGameScreen/Content/Lifes").IsPlaying("LifeHit_01"));
		// Over these contacts the digger reaches 0 lives.
		Harness.Do("touch FirePit Player", "frames 100", "touch FirePit Player");
		Assert.Equal(0, Hp);
		// At 0 lives a further contact does not bring the fail popup within 60 frames; it comes
		// within 30 more.
		Harness.Do("frames 100", "touch FirePit Player", "frames 60");
		Assert.DoesNotContain("Popup: FailLevelPopup", Log);
		Harness.Do("frames 30");
		Assert.Contains("[Log] Popup: FailLevelPopup", Log);
		Assert.True(PopupManager.Instance.popupOpen);
		// Retry reloads the level: a new GameMaster, 2 lives and no popup open.
		Harness.Do("send PopupManager/FailLevelPopup ButtonRetryOnClick", "frames 60");
		Assert.NotSame(l_Level, GameMaster.Instance);
		Assert.Equal(2, Hp);
		Assert.False(PopupManager.Instance.popupOpen);
	}

	[Fact]
	public void KillTable_DecidesWhoDiesOnContact()
	{
		Play();
		// Contact with the ice wall does not hurt. The thief does hurt, and its raider plays the
		// kill animation.
		Harness.Do("touch IceWall Player");
		Assert.Equal(2, Hp);
		Harness.Do("touch Player Thief");
		Assert.Equal(1, Hp);
		Assert.True(Get<Animation>("Thief/Raider").IsPlaying("Kill"));
		// The fire pit kills the thief, adding 1000 to the score and sparing the digger; 80 frames
		// later the thief is gone and the pit stays.
		Harness.Do("frames 60", "touch FirePit Thief");
		Assert.Equal(InteractiveObjectBase.InteractiveObjectState.eStateDead, Get<InteractiveObjectPlayer>("Thief").state);
		Assert.Equal(1000, GameMaster.Instance.TotalScore);
		Assert.Equal(1, Hp);
		Harness.Do("frames 80");
		Assert.False(On("Thief"));
		Assert.True(On("FirePit"));
	}

	// GameMaster.CheckCrush, on the boulder's trigger: crusher within 45 degrees above, collision behind the victim
	[Theory]
	[InlineData(-6, -3.75f, -6, -5, true)]
	[InlineData(-6, 1.25f, -6, 0, false)]
	[InlineData(9.75f, 0, 11, 0, false)]
	public void CheckCrush_OnlyAVictimPinnedUnderTheCrusher(float cx, float cy, float px, float py, bool i_Crushed)
	{
		// The first two rows put the boulder 1.25 straight above the player and differ only in
		// height. At y -5, the floor height used by the next test, the player is pinned and loses
		// a life; at y 0 nothing lies behind it. The third row puts the boulder level with the
		// player, outside 45 degrees.
		Play();
		Place("Player", px, py);
		Place("Boulder", cx, cy);
		Harness.Do("frames 1");
		GameObject.Find("Boulder").SendMessage("OnTriggerEnter", GameObject.Find("Player").collider);
		Harness.Do("frames 1");
		Assert.Equal(i_Crushed ? 1 : 2, Hp);
	}

	// contact with the digger on the floor: pinned and fast, or ramming, or the crusher's touch
	[Theory]
	[InlineData("Boulder", -6, -3.75f, 0, -6, true)]
	[InlineData("Boulder", -6, -3.75f, 0, -2, false)]
	[InlineData("Boulder", -7.25f, -5, 6, 0, false)]
	[InlineData("Boulder", -7.25f, -5, 12, 0, true)]
	[InlineData("Crusher", -7.25f, -5, 0, 0, true)]
	public void Boulder_HurtsWhenPinningOrRamming_CrusherOnAnyTouch(string i_Name, float x, float y, float vx, float vy, bool i_Hurt)
	{
		Play();
		Place("Player", -6, -5);
		Place(i_Name, x, y);
		// With the boulder 1.25 above, falling at 6 hurts but falling at 2 does not. With it 1.25
		// to the left at the same height, moving right at 6 does not hurt but 12 does. The crusher
		// hurts with no speed at all.
		Harness.Do("push " + i_Name + " " + vx + " " + vy + " 0", "frames 1", "touch " + i_Name + " Player");
		Assert.Equal(i_Hurt ? 1 : 2, Hp);
	}

	[Fact]
	public void Tnt_DetonatesAfterItsDelay_ItsBlastKillsTheThief()
	{
		Play();
		// TNT still stands 55 frames after its Die message, and by frame 63 its blast has replaced
		// it.
		Harness.Do("send TNT Die 0", "frames 55");
		Assert.True(On("TNT"));
		Assert.False(On("FX_TNTBlast(Clone)"));
		Harness.Do("frames 8");
		Assert.False(On("TNT"));
		Assert.True(On("FX_TNTBlast(Clone)"));
		// A contact from the blast object kills the thief.
		Harness.Do("touch FX_TNTBlast(Clone) Thief");
		Assert.Equal(InteractiveObjectBase.InteractiveObjectState.eStateDead, Get<InteractiveObjectPlayer>("Thief").state);
	}

	[Fact]
	public void TntChain_FiveDeathsInOneWindowGiveBombed()
	{
		Play();
		Harness.Do("send TNT Die 0", "frames 63");
		Assert.Contains("Exploded by TNT: 1", Log);
		// a death before a TNT opens the window does not count
		Harness.Do("touch FX_TNTBlast(Clone) Boulder", "touch FX_TNTBlast(Clone) TNT_2");
		foreach (string l_Victim in new[] { "Crusher", "Snowball", "MechPit", "IceWall" })
			Harness.Do("touch FX_TNTBlast(Clone) " + l_Victim);
		Assert.DoesNotContain("Bombed", Log);
		// The count and the Bombed notification appear only 30 frames later, and the Boulder's
		// death is not among the five.
		Harness.Do("frames 30");
		Assert.Contains("Exploded by TNT: 5", Log);
		Assert.Contains("[Log] Notification: Bombed", Log);
	}

	// the fire pit highlighted from the start (its first renderer a flame), its loop sound counted once
	[Fact]
	public void FirePit_BurnsOnItsSideOnly_ItsLoopStopsWithIt()
	{
		Harness.Boot();
		Harness.Enter(1);
		// The glow setting and the flame material name are set before the level's first frames
		// run.
		GameMaster.Instance.mGlowFeatures = 2;
		Get<MeshRenderer>("FirePit/Base").sharedMaterial.name = "FlameBase";
		Harness.Do("frames 60", "tap 480 320", "frames 100");
		BoxCollider l_Flame = Get<BoxCollider>("FirePit");
		// While burning, the pit's collider is 3.5 wide and one fire loop is counted.
		Assert.Equal(3.5f, l_Flame.size.x, 2);
		Assert.Equal(1, GameMaster.Instance.FirePlaying);
		// A double tap flips the level; the pit's collider shrinks to 0 and its fire sound stops.
		Harness.Do("tap 480 320", "tap 480 320", "frames 60");
		Assert.Equal(0f, l_Flame.size.x);
		Assert.Contains("[Audio] Fire StopSound", Log);
		// Destroying the pit takes it off the count by the next frame.
		Object.Destroy(l_Flame.gameObject);
		Harness.Do("frames 1");
		Assert.Equal(0, GameMaster.Instance.FirePlaying);
	}

	// a snowball grows rolling on snow; only a big one, fast along the wall's axis, breaks the ice
	[Theory]
	[InlineData(true, 12, 0, true)]
	[InlineData(false, 12, 0, false)]
	[InlineData(true, 0, 12, false)]
	[InlineData(true, 6, 0, false)]
	[InlineData(true, -9, -9, true, 45)]
	public void IceWall_BreaksUnderABigFastSnowballAlongItsAxis(bool i_Grow, float vx, float vy, bool i_Breaks, float i_WallZ = 0)
	{
		Play();
		// a wall turned by i_WallZ degrees (a copy of the level's)
		string l_Wall = i_WallZ == 0 ? "IceWall" : Object.Instantiate(GameObject.Find("IceWall"), Vector3.zero, Quaternion.Euler(0, 0, i_WallZ)).name;
		Place("Snowball", -3, -3);
		Harness.Do("push Snowball 10 0 0");
		// 90 frames staying on the snow patch must grow the snowball past 0.75; without them it
		// stays at or below that size.
		for (int i = 0; i < 90 && i_Grow; i++)
			Harness.Do("touch Snowball SnowPatch stay", "frames 1");
		Assert.Equal(i_Grow, Get<InteractiveObjectSnowball>("Snowball").SnowSize > 0.75f);
		// The speed is set just before the contact. 12 along x breaks the wall; 12 along y or 6
		// along x do not. On the copy turned 45 degrees, -9, -9 (about 12.7 along its axis) breaks
		// it.
		Harness.Do("push Snowball " + vx + " " + vy + " 0", "frames 1", "touch Snowball " + l_Wall, "frames 1");
		Assert.Equal(!i_Breaks, On(l_Wall));
	}

	[Fact]
	public void Pit_HurtsTheDigger_SmallSnowballHalfFills_BoulderFills()
	{
		Play();
		Harness.Do("touch Pit Player");
		Assert.Equal(1, Hp);
		// a snowball of the boulder kind (type 1): the kill table lets a pit take it
		Get<InteractiveObjectSnowball>("Snowball").typeID = 1;
		// The pit takes the snowball and stays, half filled; a boulder then replaces the pit with
		// a filled one.
		Harness.Do("touch Pit Snowball", "frames 1");
		Assert.False(On("Snowball"));
		Assert.True(On("Pit") && On("Pit_HalfFilled(Clone)"));
		Harness.Do("touch Pit Boulder", "frames 1");
		Assert.False(On("Pit"));
		Assert.True(On("Pit_Filled(Clone)"));
	}

	[Fact]
	public void MechPit_FilledByABoulder_OpensTheGearDoors()
	{
		Play();
		// The digger touching the mechanical pit changes nothing.
		Harness.Do("touch MechPit Player");
		Assert.True(On("MechPit") && On("GearDoor"));
		// The boulder fills it: pit, gear door and boulder all go, a filled pit appears, and the
		// gear door sound is logged.
		Harness.Do("touch MechPit Boulder", "frames 60");
		Assert.False(On("MechPit") || On("GearDoor") || On("Boulder"));
		Assert.True(On("MechPit_Filled(Clone)"));
		Assert.Contains("[Audio] GearDoorOpen PlaySound", Log);
	}

	[Fact]
	public void Blades_TurnFromTheFirstTap_AndCut()
	{
		Harness.Boot();
		Harness.Enter(1);
		Harness.Do("frames 60");
		// The hinge motor is off before the first tap and on after it.
		HingeJoint l_Hinge = Get<HingeJoint>("Blades");
		Assert.False(l_Hinge.useMotor);
		Harness.Do("tap 480 320", "frames 20");
		Assert.True(l_Hinge.useMotor);
		Harness.Do("touch Blades Player");
		Assert.Equal(1, Hp);
	}

	[Fact]
	public void SnowballSpikes_ShowWhenABoulderPasses_HurtTheDigger_DropOnTheGround()
	{
		Play();
		// Spikes that are still hidden do not hurt.
		Harness.Do("touch Snowball/BoulderSpike Player");
		Assert.Equal(2, Hp);
		Assert.False(On("Snowball/BoulderSpike/SpikePatch_1"));
		// A passing boulder shows the spikes and leaves the snowball at size 0.6; after that the
		// spikes hurt.
		Harness.Do("touch Snowball/BoulderSpike Boulder", "frames 30");
		Assert.True(On("Snowball/BoulderSpike/SpikePatch_1"));
		Assert.Equal(0.6f, Get<InteractiveObjectSnowball>("Snowball").SnowSize, 3);
		Harness.Do("touch Snowball/BoulderSpike Player");
		Assert.Equal(1, Hp);
		// After the spikes touch the floor they still show 80 frames later and are gone 20 frames
		// after that.
		Harness.Do("touch Snowball/BoulderSpike World/Tiles/Tile_Floor/Front_Face", "frames 80");
		Assert.True(On("Snowball/BoulderSpike/SpikePatch_1"));
		Harness.Do("frames 20");
		Assert.False(On("Snowball/BoulderSpike/SpikePatch_1"));
	}

	// the gate locks on the side it closes, but not over something lying in it (until it leaves)
	[Fact]
	public void SlideGate_LocksUnlessSomethingIsInIt()
	{
		Play();
		// Each pair of taps flips the level; with the trigger empty, the locker is on after a flip
		// either way.
		Harness.Do("tap 480 320", "tap 480 320", "frames 60");
		Assert.True(On("SlideGate/Locker"));
		Harness.Do("tap 480 320", "tap 480 320", "frames 60");
		Assert.True(On("SlideGate/Locker"));
		// With the player in the trigger, two flips leave the gate unlocked; after the player
		// leaves, two flips lock it again.
		Harness.Do("touch SlideGate/Trigger Player", "tap 480 320", "tap 480 320", "frames 60", "tap 480 320", "tap 480 320", "frames 60");
		Assert.False(On("SlideGate/Locker"));
		Harness.Do("touch SlideGate/Trigger Player exit", "tap 480 320", "tap 480 320", "frames 60", "tap 480 320", "tap 480 320", "frames 60");
		Assert.True(On("SlideGate/Locker"));
	}
}
