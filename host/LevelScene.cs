// Host: the level scenes - one plain layout for every level of the data, with its GameMaster, HUD, player, traps and pickups.
using UnityEngine;

/// <summary>
/// Builds one fixed layout for any level scene. Build filters scenes by name, and Level creates the
/// world, GameMaster, HUD, characters, traps and pickups as sleeping roots. Wake(false) then
/// activates them without DontDestroyOnLoad, so the next scene load removes them.
/// </summary>
static class LevelScene
{
	/// <summary>
	/// These three layer indices are within Unity's 0 to 31 range: 25 for crush collision shapes,
	/// 26 for tile faces, and 27 for the snow patch.
	/// </summary>
	const int m_LAYER_COLLISION = 25, m_LAYER_TILES = 26, m_LAYER_SNOW = 27;

	// SceneBuilder: a level of the data (or a tutorial of the chain) gets the layout; the menu scene holds nothing of its own
	public static void Build(string i_Scene)
	{
		// Every scene name is logged, including those that are then skipped.
		System.Console.WriteLine("[Scene] " + i_Scene);
		// For a non-level scene nothing is created and Wake is not called, so no roots are left
		// asleep.
		if (!IsLevel(i_Scene))
			return;
		Level(i_Scene);
		Make.Wake(false);
	}

	static bool IsLevel(string i_Scene)
	{
		// Any name with the tutorial prefix counts as a level. Only _01 to _03 get a tutorial type
		// in Tutorial, and the rest fall back to Tuto_None.
		if (i_Scene.StartsWith("Aztec_TutorialLevel_"))
			return true;
		// Otherwise the name must match a LevelName in the static level list of
		// CurrentDataManager.Instance, whose manager BootScene created and kept. The scan stops at
		// the first match.
		foreach (CurrentDataManager.StaticLevelInfo l_Level in CurrentDataManager.Instance.StaticLevelList)
			if (l_Level.LevelName == i_Scene)
				return true;
		return false;
	}

	static void Level(string i_Scene)
	{
		// the world: tiles on both sides, props, light probe anchors
		GameObject l_World = Make.Root("World");
		// The anchor parent is named Achors, and TileManager later finds the anchors under it by
		// their exact names.
		GameObject l_Achors = Make.Child(l_World, "Achors");
		GameObject l_Tiles = Make.Child(l_World, "Tiles");
		// The back anchor is at z 5 and the front at z -5. The main camera sits at z -60, on the
		// front side.
		Make.Child(l_Achors, "Back_defaultAchor", 0, 0, 5);
		Make.Child(l_Achors, "Front_defaultAchor", 0, 0, -5);
		// Both prop groups are mesh children of Tiles, so they sit under the object that later
		// receives TileManager.
		GameObject l_FrontProps = Make.MeshChild(l_Tiles, "Front_Props", "PropsFront");
		GameObject l_BackProps = Make.MeshChild(l_Tiles, "Back_Props", "PropsBack");
		// Each prop's material name equals its own name, while its kind is passed on to
		// SetWeakMode. The torch goes in front at (-8, 6) and the crystal at the back at (8, 6).
		Prop(l_FrontProps, "Torch", "PropsFront", -8, 6);
		Prop(l_BackProps, "Crystal", "PropsBack", 8, 6);
		// The floor is centred at y -6 and the ceiling at y 8, both 24 wide, so they span x -12 to
		// 12. Each wall is 14 high and centred at y 1, spanning -6 to 8 and meeting both.
		Tile(l_Tiles, "Tile_Floor", 0, -6, 24, 1);
		Tile(l_Tiles, "Tile_Ceiling", 0, 8, 24, 1);
		Tile(l_Tiles, "Tile_WallLeft", -12, 1, 1, 14);
		Tile(l_Tiles, "Tile_WallRight", 12, 1, 1, 14);

		// GameMaster with the camera controller and its rig
		GameObject l_Master = Make.Root("GameMaster");
		// GameMaster's root is created after World, so it wakes after the world in the Wake loop.
		GameMaster l_GM = l_Master.AddComponent<GameMaster>();
		l_GM.mTutorialLevel = Tutorial(i_Scene);
		// The tutorial type selects the help type: Rotating gives ROTATION, Flipping gives FLIP
		// and Camera gives MORE_CONTROLS. Tuto_None, and so every ordinary level, gets TRAPS.
		l_GM.m_HelpType = l_GM.mTutorialLevel == GameMaster.TutorialType.Tuto_Rotating ? GameMaster.HELP_TYPE.ROTATION
			: l_GM.mTutorialLevel == GameMaster.TutorialType.Tuto_Flipping ? GameMaster.HELP_TYPE.FLIP
			: l_GM.mTutorialLevel == GameMaster.TutorialType.Tuto_Camera ? GameMaster.HELP_TYPE.MORE_CONTROLS : GameMaster.HELP_TYPE.TRAPS;
		CameraController l_CamCtrl = l_Master.AddComponent<CameraController>();
		// The main camera is perspective, unlike the orthographic UI cameras. It is a child of
		// GameMaster, which sits at the origin.
		Camera l_Camera = Make.Cam(l_Master, "Main Camera", false);
		// The MainCamera tag lets Camera.main resolve to this camera.
		l_Camera.tag = "MainCamera";
		l_Camera.transform.localPosition = new Vector3(0, 0, -60);
		Make.Child(l_Camera.gameObject, "BorderFerns");
		l_CamCtrl.cam = l_Camera.transform;
		// The controller is given the world root itself, not a point within it.
		l_CamCtrl.worldCenterPoint = l_World;

		// The HUD is built next so that its root wakes after GameMaster and before the characters
		// and traps.
		Hud();
		Make.Root("DynamicTutorialManager").AddComponent<DynamicTutorialManager>();
		// The respawn point is placed at (0, 4), the same spot where the player starts.
		Make.Root("RespawnPoint", 0, 4, 0);

		// The player starts at (0, 4) and the thief at (6, -4). Both get typeID 0 in Digger, which
		// is the ID the crushers and TNT list as crushable.
		GameObject l_Player = Digger("Player", true, 0, 4);
		// The camera controller receives the player's root transform, which carries the Rigidbody
		// and the collider.
		l_CamCtrl.player = l_Player.transform;
		Digger("Thief", false, 6, -4);

		Traps();
		Pickups();

		// TileManager wakes first (its root is the first made) and starts last, once every layout has
		// registered for the flips, as its ShowFront at Start reaches them all
		TileManager l_TileManager = l_Tiles.AddComponent<TileManager>();
		// Find looks among the direct children of Achors by exact name, so renaming an anchor at
		// creation would leave these fields null.
		l_TileManager.oDefault_BackAchor = l_Achors.transform.Find("Back_defaultAchor");
		l_TileManager.oDefault_FrontAchor = l_Achors.transform.Find("Front_defaultAchor");
	}

	static GameMaster.TutorialType Tutorial(string i_Scene)
	{
		// The three tutorial names map one to one. Any other scene returns Tuto_None.
		if (i_Scene == "Aztec_TutorialLevel_01") return GameMaster.TutorialType.Tuto_Rotating;
		if (i_Scene == "Aztec_TutorialLevel_02") return GameMaster.TutorialType.Tuto_Flipping;
		if (i_Scene == "Aztec_TutorialLevel_03") return GameMaster.TutorialType.Tuto_Camera;
		return GameMaster.TutorialType.Tuto_None;
	}

	// a tile: its front and back faces on the Tiles layer, and the shape crushes are checked against
	static void Tile(GameObject i_Tiles, string i_Name, float x, float y, float w, float h)
	{
		// A tile's position is local to Tiles, which sits at the origin of World.
		GameObject l_Tile = Make.Child(i_Tiles, i_Name, x, y);
		foreach (string l_Side in new[] { "Front", "Back" })
		{
			// Each face is a mesh named Front_Face or Back_Face, with material Struct_Front or
			// Struct_Back. It gets a solid w by h by 4 box on layer 26, which Crusher's wall mask
			// selects.
			GameObject l_Face = Make.MeshChild(l_Tile, l_Side + "_Face", "Struct_" + l_Side);
			l_Face.layer = m_LAYER_TILES;
			Make.Box(l_Face, false, w, h, 4);
		}
		// The separate Collision child repeats the same box on layer 25, keeping the crush shape
		// apart from the visible faces.
		GameObject l_Collision = Make.Child(l_Tile, "Collision");
		l_Collision.layer = m_LAYER_COLLISION;
		Make.Box(l_Collision, false, w, h, 4);
	}

	static void Prop(GameObject i_Parent, string i_Name, string i_Kind, float x, float y)
	{
		GameObject l_Prop = Make.MeshChild(i_Parent, i_Name, i_Name, x, y);
		// The kind string, PropsFront or PropsBack, matches the material of the prop group the
		// prop belongs to.
		l_Prop.AddComponent<SetWeakMode>().sKind = i_Kind;
		l_Prop.AddComponent<RotatingObject>();
	}

	static void Hud()
	{
		// The HUD root sits at x 1000, well outside the level's x range of -12 to 12, and has its
		// own orthographic camera 10 units behind it.
		GameObject go = Make.Root("HUDGameScreen", 1000, 0, 0);
		HUDGameScreen l_Hud = go.AddComponent<HUDGameScreen>();
		l_Hud.mCamera = Make.Cam(go, "HUDCamera", true);
		l_Hud.mCamera.transform.localPosition = new Vector3(0, 0, -10);
		GameObject c = Make.Child(go, "Content");
		l_Hud.mContent = c.transform;
		// the motion button sits in the lower left corner: the pause zone of CameraController spans to its far corner
		l_Hud.m_MotionBtn = Make.Button(c, "MotionBtn", -7.5f, -5f);
		l_Hud.m_MotionGlow = Make.Child(c, "MotionGlow");
		l_Hud.m_FingerBtn = Make.Button(c, "FingerBtn", -6f, -5f);
		l_Hud.m_FingerGlow = Make.Child(c, "FingerGlow");
		l_Hud.m_PauseBtn = Make.Button(c, "PauseBtn", -7f, 4.5f);
		l_Hud.m_HelpBtn = Make.Button(c, "HelpBtn", -6f, 4.5f);
		l_Hud.m_HelpGlow = Make.Child(c, "HelpGlow");

		l_Hud.m_TimerContainer = Make.Sprite(c, "TimerContainer", 6, 4);
		l_Hud.m_TimerVisual = Make.MeshChild(c, "TimerVisual", "Timer", 6, 4);
		l_Hud.m_TimerVisualMesh = l_Hud.m_TimerVisual.GetComponent<MeshRenderer>();
		l_Hud.m_TimerBurnFx = Make.MeshChild(c, "TimerBurnFx", "TimerBurn", 6, 4);
		l_Hud.m_TimerBurnParticule = Make.Particles(Make.Child(c, "TimerBurnParticule", 6, 4));
		// The burn materials and mesh colors are parallel three-entry arrays: gold, silver and
		// bronze at indices 0, 1 and 2.
		l_Hud.m_TimerBurnPartuiculeMaterial = new[] { Make.Mat("BurnGold"), Make.Mat("BurnSilver"), Make.Mat("BurnBronze") };
		l_Hud.m_TimerMeshColor = new[] { new Color(1f, 0.84f, 0f), new Color(0.75f, 0.75f, 0.75f), new Color(0.8f, 0.5f, 0.2f) };
		// Anim adds an Animation to the sprite's object and returns the same sprite, so it can be
		// assigned inline.
		l_Hud.m_TimerIcon = Anim(Make.Sprite(c, "TimerIcon", 5, 4));

		// Anim needs a component, so the tracker is passed as its Transform and the result is
		// turned back into a GameObject.
		l_Hud.m_TitleAnimation = Anim(Make.Child(c, "LevelTracker").transform).gameObject;
		l_Hud.m_TitleCounter = Make.Text(l_Hud.m_TitleAnimation, "TitleCounter");
		l_Hud.m_TitleLightFx = Make.Text(l_Hud.m_TitleAnimation, "TitleLightFx");
		l_Hud.m_TapToStart = Make.Sprite(c, "TapToStart");
		l_Hud.m_TapToStartText = Make.Text(l_Hud.m_TapToStart.gameObject, "Text");

		l_Hud.m_ScoreContainer = Make.Sprite(c, "ScoreContainer", 0, 4.5f);
		l_Hud.m_ScoreSliderText = Anim(Make.Text(l_Hud.m_ScoreContainer.gameObject, "ScoreText"));
		l_Hud.m_ScoreTextParticule = Make.Particles(Make.Child(l_Hud.m_ScoreContainer.gameObject, "ScoreParticule"));
		l_Hud.m_Lifes = Anim(Make.Sprite(c, "Lifes", -4, 4.5f));
		// The three idol sprites sit at x 2, 3 and 4 on row 4.5. Each StyleSheet points at the HUD
		// camera, not the main camera.
		l_Hud.m_IdolList = new PackedSprite[3];
		for (int i = 0; i < 3; i++)
		{
			l_Hud.m_IdolList[i] = Anim(Make.Sprite(c, "HudIdol" + i, 2 + i, 4.5f));
			l_Hud.m_IdolList[i].gameObject.AddComponent<StyleSheet>().CameraSheet = l_Hud.mCamera;
		}
		l_Hud.m_Vignet = Anim(Make.MeshChild(c, "Vignet", "Vignet").transform).gameObject;
		l_Hud.m_BonusAnimation = Anim(Make.Child(c, "BonusAnimation").transform).gameObject;
	}

	static T Anim<T>(T c) where T : Component
	{
		c.gameObject.AddComponent<Animation>();
		return c;
	}

	// the digger and the thief: physics body, animated character, shadows on both sides
	static GameObject Digger(string i_Name, bool i_IsPlayer, float x, float y)
	{
		// Each character is its own root. Make.Body tags it PausePhysicsOnFlip and adds a
		// Rigidbody under a solid sphere of radius 0.5.
		GameObject go = Make.Root(i_Name, x, y);
		Make.Body(go);
		Make.Ball(go, false, 0.5f);
		go.AddComponent<AudioSource>();
		// The character child is named Digger for the player and Raider for the thief. Its
		// material is named after the root, either Player or Thief.
		GameObject l_Character = Make.Child(go, i_IsPlayer ? "Digger" : "Raider");
		SkinnedMeshRenderer l_Mesh = l_Character.AddComponent<SkinnedMeshRenderer>();
		l_Mesh.sharedMaterial = Make.Mat(i_Name);
		Animation l_Animation = l_Character.AddComponent<Animation>();
		// Respawn, Death and Kill get 1.5-long clips and Win gets 2. Each clip's name and key are
		// the same string that PlayerAnim is given below.
		foreach (string l_Clip in new[] { "Respawn", "Death", "Kill" })
			l_Animation.AddClip(new AnimationClip { name = l_Clip, length = 1.5f }, l_Clip);
		l_Animation.AddClip(new AnimationClip { name = "Win", length = 2f }, "Win");

		// PlayerAnim starts before InteractiveObjectPlayer, which plays the respawn through it
		PlayerAnim l_Anim = go.AddComponent<PlayerAnim>();
		l_Anim.character = l_Character;
		l_Anim.standAnim_1 = "Idle_1"; l_Anim.standAnim_2 = "Idle_2"; l_Anim.standAnim_3 = "Idle_3"; l_Anim.standAnim_4 = "Idle_4";
		l_Anim.slideSlowAnim = "SlideSlow"; l_Anim.slideFastAnim = "SlideFast"; l_Anim.fallAnim = "Fall";
		l_Anim.hurtDownBigAnim = "HurtDownBig"; l_Anim.hurtDownSmallAnim = "HurtDownSmall"; l_Anim.hurtUpBigAnim = "HurtUpBig"; l_Anim.hurtUpSmallAnim = "HurtUpSmall";
		l_Anim.hurtLeftBigAnim = "HurtLeftBig"; l_Anim.hurtLeftSmallAnim = "HurtLeftSmall"; l_Anim.hurtRigthBigAnim = "HurtRightBig"; l_Anim.hurtRigthSmallAnim = "HurtRightSmall";
		l_Anim.hurtFrontBigAnim = "HurtFrontBig"; l_Anim.hurtFrontSmallAnim = "HurtFrontSmall"; l_Anim.hurtBackBigAnim = "HurtBackBig"; l_Anim.hurtBackSmallAnim = "HurtBackSmall";
		l_Anim.deathAnim = "Death"; l_Anim.winAnim = "Win"; l_Anim.killAnim = "Kill"; l_Anim.respawnAnim = "Respawn"; l_Anim.waitStart = "WaitStart";
		// The chained assignment gives all six win variants the same WinPickaxe clip name.
		l_Anim.winPickaxeAnim_1 = l_Anim.winPickaxeAnim_2 = l_Anim.winPickaxeAnim_3 = l_Anim.winPickaxeAnim_4 = l_Anim.winPickaxeAnim_5 = l_Anim.winPickaxeAnim_6 = "WinPickaxe";
		l_Anim.slideSlowSpeed = 1f; l_Anim.slideFastSpeed = 6f; l_Anim.slideSpeedThreshold = 1f;
		l_Anim.smallHurtImpactVelocity = 8f; l_Anim.bigHurtImpactVelocity = 16f;
		l_Anim.slideSFXminVelocity = 1f; l_Anim.slideSFXmaxVelocity = 10f;

		InteractiveObjectPlayer l_IO = go.AddComponent<InteractiveObjectPlayer>();
		l_IO.typeID = 0;
		l_IO.m_isPlayer = i_IsPlayer;
		// Destroying the thief is worth 1000 and the player is worth 0.
		l_IO.valueOnDestroy = i_IsPlayer ? 0 : 1000;
		l_IO.respawnDelay = 1f;
		l_IO.m_PlayerMesh = l_Mesh;
		l_IO.m_FrontShadow = Make.MeshChild(go, "FrontShadow", "Shadow", 0, 0, -1);
		l_IO.m_BackShadow = Make.MeshChild(go, "BackShadow", "Shadow", 0, 0, 1);
		// Only the player gets PlayerInfo and KeepPhysicsAwake. The thief shares everything else.
		if (i_IsPlayer)
		{
			go.AddComponent<PlayerInfo>();
			go.AddComponent<KeepPhysicsAwake>();
		}
		return go;
	}

	static void Traps()
	{
		// The boulder moves on both axes and may ram. The crusher moves only on y and kills on
		// touch. Both get typeID 1.
		GameObject l_Boulder = Crusher("Boulder", -6, 6, true);
		l_Boulder.GetComponent<InteractiveObjectCrush>().m_CAN_RAM = true;
		GameObject l_Crusher = Crusher("Crusher", -3, 7, false);
		l_Crusher.GetComponent<InteractiveObjectCrush>().m_TouchKill = true;

		// snowball with its spikes
		GameObject l_Snow = Make.Root("Snowball", 3, 6);
		Make.Body(l_Snow);
		Make.Ball(l_Snow, false, 0.5f);
		Make.MeshChild(l_Snow, "Mesh", "Snowball");
		// The snowball is typeID 3, worth 500, and plays SnowballSmash when destroyed.
		InteractiveObjectSnowball l_Ball = l_Snow.AddComponent<InteractiveObjectSnowball>();
		Trap(l_Ball, 3, 500, FabricManagerExt.SoundEvent.SnowballSmash);
		l_Ball.crushableObjectsID = new[] { 0 };
		l_Ball.m_CAN_CRUSH = true;
		l_Ball.mMoveAxis_Y = true;
		GameObject l_Spike = Make.Child(l_Snow, "BoulderSpike");
		// The spike trigger's radius of 0.6 reaches just past the snowball's solid sphere of 0.5.
		Make.Ball(l_Spike, true, 0.6f);
		BoulderSpike l_Spikes = l_Spike.AddComponent<BoulderSpike>();
		l_Spikes.SpikePatch_1 = Make.MeshChild(l_Spike, "SpikePatch_1", "Spikes");
		l_Spikes.SpikePatch_2 = Make.MeshChild(l_Spike, "SpikePatch_2", "Spikes");
		l_Ball.oSpikeList = new System.Collections.Generic.List<BoulderSpike> { l_Spikes };
		GameObject l_Patch = Make.Root("SnowPatch", 3, -5);
		// The snow patch is the only object on layer 27. It is a 4 by 1 by 4 trigger at (3, -5),
		// and its kind string matches its material.
		l_Patch.layer = m_LAYER_SNOW;
		Make.Box(l_Patch, true, 4, 1, 4);
		Make.Mesh(l_Patch, "SnowPatch");
		l_Patch.AddComponent<SetWeakMode>().sKind = "SnowPatch";

		// two TNT, the second in reach of the blast the first leaves
		Tnt("TNT", 9, 6);
		// The two TNT centres are 3 apart, equal to the radius of the trigger sphere in the
		// FX_TNTBlast prefab.
		Tnt("TNT_2", 6, 6);

		// fire pit: a mouth and a flame that grows with its trigger
		GameObject l_Fire = Make.Root("FirePit", -9, -5);
		Make.Box(l_Fire, true, 0, 0.25f, 3);
		Make.MeshChild(l_Fire, "Base", "FirePit");
		FirePitTrap l_FireIO = l_Fire.AddComponent<FirePitTrap>();
		// The fire pit is typeID 2, worth 0, with no destroy sound.
		Trap(l_FireIO, 2, 0, FabricManagerExt.SoundEvent.None);
		l_FireIO.mMouth = Make.MeshChild(l_Fire, "Mouth", "FirePitMouth");
		// The flame's PackedSprite is what is handed over as the reference particle system.
		l_FireIO.mRefParticleSystem = Make.MeshChild(l_Fire, "Flame", "Flame").AddComponent<PackedSprite>();

		GameObject l_Ice = Make.Root("IceWall", -1, -3);
		Make.Box(l_Ice, true, 1, 3, 3);
		Make.Mesh(l_Ice, "IceWall");
		// The ice wall is typeID 9 and worth 500, set through Trap on the component returned by
		// AddComponent.
		Trap(l_Ice.AddComponent<IceWall>(), 9, 500, FabricManagerExt.SoundEvent.None);

		// pit: filled by boulders and snowballs, a front and a back face
		GameObject l_PitGo = Make.Root("Pit", 6, -5.5f);
		Make.Box(l_PitGo, true, 2, 1, 3);
		Make.MeshChild(l_PitGo, "Front_Pit", "Pit");
		Make.MeshChild(l_PitGo, "Back_Pit", "Pit");
		InteractiveObjectPit l_Pit = l_PitGo.AddComponent<InteractiveObjectPit>();
		Trap(l_Pit, 10, 500, FabricManagerExt.SoundEvent.None);
		// The values 1 and 3 are the typeIDs given here to the Crusher-made boulder and crusher
		// and to the snowball.
		l_Pit.fillingTraps = new[] { 1, 3 };
		// Both prefab paths are registered by Prefabs.Register during the boot scene. An
		// unregistered path would give null.
		l_Pit.filledPitPrefab = Prefabs.Get("Prefabs/Pit_Filled");
		l_Pit.HalfFilledPitPrefab = Prefabs.Get("Prefabs/Pit_HalfFilled");

		// mechanical pit: filling it opens the gear doors
		GameObject l_MechGo = Make.Root("MechPit", -6, -5.5f);
		Make.Box(l_MechGo, true, 2, 1, 3);
		Make.Mesh(l_MechGo, "MechPit");
		InteractiveObjectMechPit l_Mech = l_MechGo.AddComponent<InteractiveObjectMechPit>();
		Trap(l_Mech, 5, 500, FabricManagerExt.SoundEvent.None);
		// Only typeID 1, the boulder and the crusher, is listed for the mechanical pit.
		l_Mech.fillingTraps = new[] { 1 };
		l_Mech.filledPitPrefab = Prefabs.Get("Prefabs/MechPit_Filled");
		l_Mech.doorsTagName = "GearDoor";
		GameObject l_GearGo = Make.Root("GearDoor", -4, -3);
		// The tag matches doorsTagName on the mechanical pit. The key color equals the one
		// CollectableKey uses in Pickups.
		l_GearGo.tag = "GearDoor";
		Make.Box(l_GearGo, false, 1, 3, 3);
		Make.Mesh(l_GearGo, "GearDoor");
		GearDoor l_Gear = l_GearGo.AddComponent<GearDoor>();
		l_Gear.keyStartFX = Prefabs.Get("FX/FX_KeyStar");
		l_Gear.unlockFX = Prefabs.Get("FX/FX_DoorUnlock");
		l_Gear.mKeyColor = new Color(1f, 0.92f, 0.016f);

		// slide gate: a block that slides into the wall, its trigger and its locker
		GameObject l_GateGo = Make.Root("SlideGate", 0, -3);
		Make.MeshChild(l_GateGo, "Frame", "SlideGate");
		InteractiveObjectSlideGate l_Gate = l_GateGo.AddComponent<InteractiveObjectSlideGate>();
		Trap(l_Gate, 11, 0, FabricManagerExt.SoundEvent.None);
		l_Gate.m_MovingBlock = Make.MeshChild(l_GateGo, "MovingBlock", "SlideGateBlock");
		// The moving block gets its Rigidbody directly rather than through Make.Body, so it does
		// not carry the PausePhysicsOnFlip tag.
		l_Gate.m_MovingBlock.AddComponent<Rigidbody>();
		Make.Box(l_Gate.m_MovingBlock, false, 1, 3, 2);
		GameObject l_Trigger = Make.Child(l_GateGo, "Trigger");
		Make.Box(l_Trigger, true, 1, 3, 3);
		// The trigger box is 3 deep, while the moving block is 2 deep.
		l_Gate.oTrigger = l_Trigger.AddComponent<SlideGate_Trigger>();
		l_Gate.oLocker = Make.Child(l_GateGo, "Locker");
		Make.Box(l_Gate.oLocker, false, 1, 3, 3);

		GameObject l_BladesGo = Make.Root("Blades", 9, 2);
		Make.Body(l_BladesGo);
		Make.Box(l_BladesGo, true, 3, 0.2f, 1);
		Make.Mesh(l_BladesGo, "Blades");
		// The blades have a Rigidbody from Make.Body, a HingeJoint, and a thin trigger box of 3 by
		// 0.2 by 1. They are typeID 7.
		l_BladesGo.AddComponent<HingeJoint>();
		Trap(l_BladesGo.AddComponent<InteractiveObjectBlades>(), 7, 0, FabricManagerExt.SoundEvent.None);

		GameObject l_RoomGo = Make.Root("RotatingRoom", -8, 2);
		Make.Body(l_RoomGo);
		Make.Box(l_RoomGo, false, 3, 3, 3);
		Make.MeshChild(l_RoomGo, "Mesh", "LogWheel");
		InteractiveObjectRotatingRoom l_Room = l_RoomGo.AddComponent<InteractiveObjectRotatingRoom>();
		Trap(l_Room, 8, 0, FabricManagerExt.SoundEvent.None);
		// The rotating room is typeID 8 and has a solid 3 by 3 by 3 box on a tagged Rigidbody.
		l_Room.m_MakeSoundRotating = true;

		// moving obstacle: goes to and fro between two points (it moves itself)
		GameObject l_MoverGo = Make.Root("MovingObstacle", 0, 2);
		Make.Box(l_MoverGo, false, 2, 1, 3);
		Make.Mesh(l_MoverGo, "MovingObstacle");
		MovingObstacle l_Mover = l_MoverGo.AddComponent<MovingObstacle>();
		l_Mover.mMovingObj = l_MoverGo;
		// The two endpoints are 4 apart on x at the height of the root. The obstacle spends 2 on
		// each move and waits 1 at each end.
		l_Mover.mPosition1 = new Vector3(-2, 2, 0);
		l_Mover.mPosition2 = new Vector3(2, 2, 0);
		l_Mover.mMovementTime = 2f;
		l_Mover.mWaitingTime = 1f;

		// layouts that swap on a flip, and a mesh that takes the probe anchor of the shown side
		GameObject l_Swap = Make.Root("SwapLayout", 4, 0);
		Make.MeshChild(l_Swap, "Front_Layout", "LayoutFront");
		Make.MeshChild(l_Swap, "Back_Layout", "LayoutBack");
		Trap(l_Swap.AddComponent<SwapLayoutOnFlip>(), 11, 0, FabricManagerExt.SoundEvent.None);
		GameObject l_Probe = Make.Root("ProbeAnchor", -4, 0);
		// The statue mesh child is the transform handed over as m_MeshLevel.
		l_Probe.AddComponent<ChangeProbeAchor>().m_MeshLevel = Make.MeshChild(l_Probe, "Mesh", "Statue").transform;
	}

	static void Tnt(string i_Name, float x, float y)
	{
		GameObject l_Tnt = Make.Root(i_Name, x, y);
		Make.Body(l_Tnt);
		// The TNT uses Make.Box with no sizes, giving a solid 1 by 1 by 1 box.
		Make.Box(l_Tnt, false);
		Make.MeshChild(l_Tnt, "Mesh", "TNT");
		InteractiveObjectTNT l_TntIO = l_Tnt.AddComponent<InteractiveObjectTNT>();
		// TNT is typeID 4 and worth 500, and like the crushers it plays BoulderSmash.
		Trap(l_TntIO, 4, 500, FabricManagerExt.SoundEvent.BoulderSmash);
		// Only typeID 0, the player and the thief, is listed as crushable.
		l_TntIO.crushableObjectsID = new[] { 0 };
		l_TntIO.mMoveAxis_Y = true;
		l_TntIO.destroyFX = Prefabs.Get("FX/FX_TNTBlast");
		l_TntIO.m_Color_A = Color.red;
		l_TntIO.m_Color_B = Color.white;
	}

	// boulder or crusher (moves on y only), with its wall hit detector
	static GameObject Crusher(string i_Name, float x, float y, bool i_BothAxes)
	{
		GameObject go = Make.Root(i_Name, x, y);
		Make.Body(go);
		// The body is a solid sphere of radius 0.75. The SndHitCheck trigger below has radius 0.9,
		// reaching 0.15 beyond it.
		Make.Ball(go, false, 0.75f);
		Make.MeshChild(go, "Mesh", i_Name);
		InteractiveObjectCrush l_Crush = go.AddComponent<InteractiveObjectCrush>();
		Trap(l_Crush, 1, 500, FabricManagerExt.SoundEvent.BoulderSmash);
		l_Crush.crushableObjectsID = new[] { 0 };
		l_Crush.m_CAN_CRUSH = true;
		l_Crush.mMoveAxis_X = i_BothAxes;
		l_Crush.mMoveAxis_Y = true;
		l_Crush.m_EnableHitSndDetect = true;
		// Shifting 1 left by 26 gives the mask 67108864, which selects only layer 26, where Tile
		// puts the front and back faces.
		l_Crush.m_WallLayer = 1 << m_LAYER_TILES;
		GameObject l_Check = Make.Child(go, "SndHitCheck");
		Make.Ball(l_Check, true, 0.9f);
		// The hit detector is linked back to the crush component of its own root.
		l_Check.AddComponent<SndHitCheck>().m_IntObject = l_Crush;
		return go;
	}

	/// <summary>
	/// Trap sets the three fields every trap shares: the type ID that other objects list, the value
	/// when destroyed, and the destroy sound.
	/// </summary>
	static void Trap(InteractiveObjectBase i_Trap, int i_TypeID, int i_Value, FabricManagerExt.SoundEvent i_Sfx)
	{
		i_Trap.typeID = i_TypeID;
		i_Trap.valueOnDestroy = i_Value;
		i_Trap.m_DestroySfx = i_Sfx;
	}

	// gems on both sides, three idols, a key and its door, the relic
	static void Pickups()
	{
		for (int i = 1; i <= 3; i++)
		{
			// For i from 1 to 3, the gems sit at x -3, 0 and 3 on row -4. Only Gem_3 is marked as
			// on the back.
			GameObject l_Gem = Make.Root("Gem_" + i, -6 + 3 * i, -4);
			Make.Ball(l_Gem, true, 0.5f);
			Make.Mesh(l_Gem, "Gem");
			l_Gem.AddComponent<CollectableBonus>().m_IsOnBack = i == 3;
		}
		for (int i = 0; i < 3; i++)
		{
			// For i from 0 to 2, the idols sit at x -2, 0 and 2 on row 5, and each index equals i.
			GameObject l_Idol = Make.Root("Idol_" + i, -2 + 2 * i, 5);
			Make.Ball(l_Idol, true, 0.5f);
			Make.Mesh(l_Idol, "Idol");
			l_Idol.AddComponent<CollectableIdol>().m_IdolIndex = i;
		}
		GameObject l_DoorGo = Make.Root("Door", 10, -4);
		Make.Box(l_DoorGo, false, 1, 3, 3);
		Make.Mesh(l_DoorGo, "Door");
		Door l_Door = l_DoorGo.AddComponent<Door>();
		l_Door.keyStartFX = Prefabs.Get("FX/FX_KeyStar");
		l_Door.unlockFX = Prefabs.Get("FX/FX_DoorUnlock");
		GameObject l_KeyGo = Make.Root("Key", -10, 6);
		Make.Ball(l_KeyGo, true, 0.5f);
		Make.Mesh(l_KeyGo, "Key");
		CollectableKey l_Key = l_KeyGo.AddComponent<CollectableKey>();
		// The key holds a direct reference to the door made just above, so the door must be
		// created first.
		l_Key.m_Door = l_Door;
		l_Key.m_KeyColor = new Color(1f, 0.92f, 0.016f);
		GameObject l_Relic = Make.Root("Relic", 11, -5);
		Make.Ball(l_Relic, true, 0.75f);
		Make.Mesh(l_Relic, "Relic");
		l_Relic.AddComponent<CollectableRelic>();
	}
}
