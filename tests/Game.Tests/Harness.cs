// Test helper: starts the game as the host does (save folder, boot scene, first frame) and drives it with the host's commands.
using System;
using System.IO;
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

	public static T Get<T>(string i_Path) where T : Component
	{
		GameObject go = GameObject.Find(i_Path);
		Assert.True(go != null, "no active object " + i_Path);
		return go.GetComponent<T>();
	}
}
