// Test helper: starts the game as the host does (save folder, boot scene, first frame) and drives it with the host's commands.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Harness
{
	public static StringWriter Output;
	public static string Data;

	// a fresh engine and game; i_Data keeps a save folder from an earlier start
	public static void Boot(string i_Data = null)
	{
		FrameLoop.Reset();
		Data = i_Data ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Output = new StringWriter();
		Console.SetOut(Output);
		Program.Boot(Data);
	}

	// host command lines, e.g. "send MainMenuScreen ButtonPlayOnClick"; no script may have thrown or logged an error
	public static void Do(params string[] i_Lines)
	{
		foreach (string l_Line in i_Lines)
			Program.Run(l_Line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		Assert.DoesNotMatch(@"\[Exception\]|\[Error\]", Output.ToString());
	}

	// a level (0-14) entered as a user enters it: main menu, section card, level button; a locked one is
	// opened first in the progress file of the save folder, as an earlier game leaves it, and the game starts again
	public static void Enter(int i_Level)
	{
		int l_Section = i_Level / 5;
		if (!CurrentDataManager.Instance.DynamicLevelList[i_Level].IsUnlock)
		{
			string l_File = Path.Combine(Data, CurrentDataManager.m_DYNAMIC_XML_NAME);
			string l_Xml = Regex.Replace(File.ReadAllText(l_File), "(<Section ID=\"" + l_Section + "\" isUnlock=)\"False\"", "$1\"True\"");
			l_Xml = Regex.Replace(l_Xml, "(<Level ID=\"" + i_Level + "\"[^>]*isUnlock=)\"False\"", "$1\"True\"");
			File.WriteAllText(l_File, l_Xml);
			Boot(Data);
		}
		if (GameObject.Find("SectionScreen") == null)
			Do("send MainMenuScreen ButtonPlayOnClick");
		Do("send SectionScreen ButtonSectionOnClick " + l_Section, "send SectionScreen ButtonLevelOnClick " + i_Level % 5);
	}

	public static T Get<T>(string i_Path) where T : Component
	{
		GameObject go = GameObject.Find(i_Path);
		Assert.True(go != null, "no active object " + i_Path);
		return go.GetComponent<T>();
	}
}
