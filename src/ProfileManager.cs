/*
 * Loads and saves the player's profile as a small XML file in the persistent data folder. Awake
 * loads it at start: options go into OptionsManager, the purchase flag and control type into
 * ProgressionManager, the two volumes into FabricManagerExt, and unlocked achievement names into
 * m_Achievements. SaveGame writes the same elements and attributes back, so the two methods must
 * keep matching names. LoadGame reads the other managers' Instance, so their Awake must have run
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

using XmlTool;

/// <summary>
/// Profil du joueur: options, progression et succes debloques, dans un fichier sous
/// persistentDataPath, lu au lancement. OptionsManager, ProgressionManager et FabricManagerExt
/// doivent etre reveilles avant.
/// </summary>
public class ProfileManager : MonoBehaviour
{
	public const string m_PROFILE_XML_NAME = "Profile.xml";

	public static ProfileManager Instance { get; private set; }

	public string m_GooglePlayProductID = "full_game_bundle";	// produit du bundle Galdavo
	public string m_GooglePlayProductIDClient = "full_game";

	[HideInInspector]
	public List<string> m_Achievements = new List<string>();	// noms des succes debloques

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);

		LoadGame();
	}

	/// <summary>
	/// Full path shared by load and save, built as persistentDataPath plus "/Profile.xml".
	/// </summary>
	string FilePath
	{
		get { return Application.persistentDataPath + "/" + m_PROFILE_XML_NAME; }
	}

	/// <summary>
	/// Sans fichier, les valeurs par defaut des managers restent.
	/// </summary>
	void LoadGame()
	{
		// On first launch there is no file, so the managers keep their field defaults and the
		// achievement list stays empty.
		if (!File.Exists(FilePath))
			return;

		XmlNode l_Root = new XmlParser().Parse(File.ReadAllText(FilePath));

		XmlNode l_Options = l_Root.GetChild("Options");
		OptionsManager.Instance.mVolume = l_Options.GetAttributeAsFloat("volume");
		OptionsManager.Instance.mSoundFX = l_Options.GetAttributeAsFloat("soundFX");
		OptionsManager.Instance.mRotationSensibility = l_Options.GetAttributeAsFloat("rotationSensibility");
		OptionsManager.Instance.mZoomLevel = l_Options.GetAttributeAsFloat("zoomLevel");
		OptionsManager.Instance.mCameraControllerSetting = l_Options.GetAttributeAsFloat("cameraControllerSetting");

		XmlNode l_Progression = l_Root.GetChild("Progression");
		ProgressionManager.Instance.m_FullGame = l_Progression.GetAttributeAsBool("fullGame");
		// The control type is stored as the enum's int value and cast back here, matching the int
		// cast in SaveGame.
		ProgressionManager.Instance.oPreferenceControlType = (CameraController.EControllerType)l_Progression.GetAttributeAsInt("controlType");

		// Le son prend les volumes sauves des le menu
		FabricManagerExt.Instance.AjustMusicVolume(OptionsManager.Instance.mVolume);
		FabricManagerExt.Instance.AjustSfxVolume(OptionsManager.Instance.mSoundFX);

		// Names are appended to the existing list, so this relies on LoadGame running once from
		// Awake.
		foreach (XmlNode l_Achievement in l_Root.GetChild("Achievements").GetChildList())
		{
			m_Achievements.Add(l_Achievement.GetAttribute("name"));
		}
	}

	public void SaveGame()
	{
		// File.CreateText replaces any existing file, so each save rewrites the whole profile from
		// the managers' current state.
		using (StreamWriter l_Write = File.CreateText(FilePath))
		{
			l_Write.WriteLine("<Profile>");
			l_Write.WriteLine("\t<Options volume=\"" + OptionsManager.Instance.mVolume + "\" soundFX=\"" + OptionsManager.Instance.mSoundFX + "\" rotationSensibility=\"" + OptionsManager.Instance.mRotationSensibility + "\" zoomLevel=\"" + OptionsManager.Instance.mZoomLevel + "\" cameraControllerSetting=\"" + OptionsManager.Instance.mCameraControllerSetting + "\"/>");
			// bool ecrit "True"/"False", relu par GetAttributeAsBool
			l_Write.WriteLine("\t<Progression fullGame=\"" + ProgressionManager.Instance.m_FullGame + "\" controlType=\"" + (int)ProgressionManager.Instance.oPreferenceControlType + "\"/>");
			l_Write.WriteLine("\t<Achievements>");
			foreach (string l_Name in m_Achievements)
			{
				l_Write.WriteLine("\t\t<Achievement name=\"" + l_Name + "\"/>");
			}
			l_Write.WriteLine("\t</Achievements>");
			l_Write.WriteLine("</Profile>");
		}

		Debug.Log("Profile saved: " + FilePath);
	}
}
