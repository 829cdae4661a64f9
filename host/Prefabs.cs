// Host: the prefabs the game loads with Resources.Load or holds in inspector fields (the project's assets).
using UnityEngine;

/// <summary>
/// Builds every prefab in code and looks them up by path. Register creates each one under an
/// inactive object via Make.Prefab, and Get loads it back through Resources.Load. Register must
/// therefore run before any Get, as BootScene.Build ensures.
/// </summary>
static class Prefabs
{
	/// <summary>
	/// Each build lambda runs synchronously inside Make.Prefab, so variables captured from a
	/// foreach hold the current iteration's value.
	/// </summary>
	public static void Register()
	{
		// score that pops where points are won
		Make.Prefab("FX/FX_Points", go =>
		{
			FX_Score l_Score = go.AddComponent<FX_Score>();
			l_Score.m_ScoreText = Make.Text(go, "ScoreText");
			go.AddComponent<Rigidbody>();
			// The popping score carries its own Rigidbody and a LifeTime of 1.5.
			go.AddComponent<LifeTime>().m_TimeSpawn = 1.5f;
		});
		foreach (string l_Name in new[] { "FX_VortexSpawn", "FX_VortexDeath", "FX_VortexEndLevel" })
			Make.Prefab("FX/" + l_Name, go => { Themed(go); go.AddComponent<LifeTime>().m_TimeSpawn = 2f; });
		Make.Prefab("FX/FX_smallHurt", go => { Make.Particles(go); go.AddComponent<LifeTime>().m_TimeSpawn = 1f; });
		Make.Prefab("FX/FX_SmokeTrail", go => Make.Particles(go, "Smoke"));
		Make.Prefab("FX/FX_SmokeBump", go => Make.Particles(go, "Smoke"));
		// Make.Particles returns the same object, so GetComponent finds the ParticleRenderer it
		// has just added.
		Make.Prefab("FX/FX_KeyStar", go => go.AddComponent<FX_KeyStar>().oParticles = Make.Particles(go).GetComponent<ParticleRenderer>());
		Make.Prefab("FX/FX_DoorUnlock", go => { Make.Particles(go); go.AddComponent<LifeTime>().m_TimeSpawn = 1f; });
		// the blast a TNT leaves: kills what its trigger touches
		Make.Prefab("FX/FX_TNTBlast", go =>
		{
			Themed(go);
			// The trigger sphere of radius 3 is the blast's reach. A typeID of 6 and a LifeTime of
			// 0.5 complete it.
			Make.Ball(go, true, 3f);
			InteractiveObjectBlast l_Blast = go.AddComponent<InteractiveObjectBlast>();
			l_Blast.typeID = 6;
			go.AddComponent<LifeTime>().m_TimeSpawn = 0.5f;
		});
		foreach (string l_Name in new[] { "Pit_Filled", "Pit_HalfFilled", "MechPit_Filled" })
			Make.Prefab("Prefabs/" + l_Name, go => Make.Mesh(go, l_Name));

		// tutorial tools (DynamicTutorialManager)
		foreach (string l_Name in new[] { "Tuto_DigBubble", "Tuto_Message" })
			Make.Prefab("Prefabs/" + l_Name, go =>
			{
				// Tuto_DigBubble and Tuto_Message get identical builds.
				TutorialMessage l_Message = go.AddComponent<TutorialMessage>();
				l_Message.oTitle = Make.Text(go, "Title");
				l_Message.oDescription = Make.Text(go, "Description");
				l_Message.oConfirm = Make.Button(go, "Confirm");
			});
		Make.Prefab("Prefabs/Tuto_Arrow", go => go.AddComponent<TutorialArrow>().oPackedSprite = Make.Sprite(go, "Arrow"));
		Make.Prefab("Prefabs/Tuto_FingerArrow", go => go.AddComponent<TutorialFingerArrow>().oPackedSprite = Make.Sprite(go, "Finger"));
		Make.Prefab("Prefabs/Tuto_Tilt", go => { Make.Mesh(go, "Tilt"); go.AddComponent<TutorialTiltArrow>(); });

		// achievement banner (NotificationManager)
		Make.Prefab("Notifications/AchievementNotification", go =>
		{
			go.AddComponent<AchievementNotification>();
			GameObject l_Back = Make.MeshChild(go, "Background", "Banner");
			l_Back.AddComponent<StyleSheet>();
			Make.Text(l_Back, "Text");
		});

		// help page: a title, three lines and their pictures (HelpScreen, HelpPopup)
		Make.Prefab("UI/HelpScrollListPanel", go =>
		{
			HelpScrollListPanel l_Panel = go.AddComponent<HelpScrollListPanel>();
			l_Panel.m_MainStyleSheet = go.AddComponent<StyleSheet>();
			l_Panel.m_Title = Make.Text(go, "Title");
			l_Panel.m_Description = new SpriteText[3];
			l_Panel.m_Picture = new PackedSprite[3];
			for (int i = 0; i < 3; i++)
			{
				// Index i maps to Label(i+1) and Pict(i+1), so the arrays hold Label1 to Label3
				// and Pict1 to Pict3 in order.
				l_Panel.m_Description[i] = Make.Text(go, "Label" + (i + 1));
				l_Panel.m_Description[i].gameObject.AddComponent<StyleSheet>();
				l_Panel.m_Picture[i] = Make.Sprite(go, "Pict" + (i + 1));
			}
		});

		// section card (SectionScreen)
		Make.Prefab("UI/SectionScrollListPanel", go =>
		{
			SectionScrollListPanel l_Panel = go.AddComponent<SectionScrollListPanel>();
			l_Panel.m_MainStyleSheet = go.AddComponent<StyleSheet>();
			l_Panel.m_BgMeshRenderer = Make.Mesh(go, "SectionBG");
			l_Panel.m_SelectButton = Make.Button(go, "SelectBtn");
			l_Panel.m_Title = Make.Text(go, "Title");
			GameObject l_Fx = Make.MeshChild(go, "FxUnlock", "FxUnlock");
			l_Fx.AddComponent<Animation>();
			l_Panel.m_CurrentFxEvent = l_Fx.AddComponent<SectionFxEvent>();
			// The event component holds a reference back to the panel that owns the FX object.
			l_Fx.AddComponent<SectionScrollListPanelEvent>().m_SectionScrollList = l_Panel;
			l_Panel.m_FxUnlock = l_Fx;
			l_Panel.m_FxCrack = Make.Sprite(go, "FxCrack");
			l_Panel.m_SectionProperties = Make.Child(go, "Properties");
			l_Panel.m_Relic = Make.Sprite(l_Panel.m_SectionProperties, "Relic");
			l_Panel.m_IdolCounter = Make.Text(l_Panel.m_SectionProperties, "IdolCounter");
			l_Panel.m_FxGodRay = Make.Particles(Make.Child(go, "FxGodRay"));
		});
	}

	// particles whose texture follows the world of the section
	static void Themed(GameObject go)
	{
		// Particles must come first so that the GetComponent two lines down finds a renderer.
		Make.Particles(go);
		FX_ThemeTexturer l_Theme = go.AddComponent<FX_ThemeTexturer>();
		l_Theme.m_ParticleRenderer = go.GetComponent<ParticleRenderer>();
		// Each world gets its own 2 by 2 texture object.
		l_Theme.m_AztecTexture = new Texture2D(2, 2);
		l_Theme.m_ArcticTexture = new Texture2D(2, 2);
		l_Theme.m_WWestTexture = new Texture2D(2, 2);
	}

	public static GameObject Get(string path)
	{
		// The as cast gives null both for an unregistered path and for an asset that is not a
		// GameObject.
		return Resources.Load(path) as GameObject;
	}
}
