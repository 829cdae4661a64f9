using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class LevelFlowTests
{
	readonly ITestOutputHelper o;
	public LevelFlowTests(ITestOutputHelper i) { o = i; }

	[Fact]
	public void Explore()
	{
		Harness.Boot();
		Harness.Do("send MainMenuScreen ButtonPlayOnClick", "send SectionScreen ButtonSectionOnClick 0", "send SectionScreen ButtonLevelOnClick 0");
		for (int f = 0; f < 60; f++)
		{
			Harness.Do("frames 1");
			DynamicTutorialManager d = DynamicTutorialManager.Instance;
			o.WriteLine(f + " spawn=" + GameMaster.Instance.PlayerSpawn + " act=" + d.tutorialActive() + " gem=" + d.canCollectGem() + " ts=" + Time.timeScale + " t=" + GameMaster.Instance.CurrentTimer);
		}
		Harness.Do("tap 480 320", "frames 10");
		o.WriteLine("t=" + GameMaster.Instance.CurrentTimer + " rfs=" + CameraController.Instance.RotateFromStart);
		o.WriteLine(Harness.Output.ToString());
	}
}
