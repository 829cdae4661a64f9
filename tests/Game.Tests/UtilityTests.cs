/*
 * Tests run against a simulated frame clock, FrameLoop, whose Step and Frames calls advance time
 * and drive Timer, UpdateManager, SplineTrailRenderer and StyleSheetMover. The easing tests call
 * Tween directly and check fixed values, clamping and the identities between in, out and inOut
 * curves. The TFSM tests trace hook order and the sharing of one state object per client type. The
 * component tests call Harness.Boot and then read the results off meshes, transforms and Messenger
 * counts. The clock and Messenger listeners persist between tests, so NewTimer resets the clock
 * and the UpdateManager test removes its listeners in finally.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UtilityTests
{
	/// <summary>
	/// The pow curves are wrapped in lambdas that fix the exponent to 2 or 3, so every entry takes
	/// just one float.
	/// </summary>
	static readonly (string, Func<float, float>)[] s_Curves =
	{
		("linear", Tween.linear), ("inPow2", x => Tween.inPow(x, 2)), ("outPow2", x => Tween.outPow(x, 2)), ("outPow3", x => Tween.outPow(x, 3)),
		("inOutPow2", x => Tween.inOutPow(x, 2)), ("inOutPow3", x => Tween.inOutPow(x, 3)), ("inSin", Tween.inSin), ("outSin", Tween.outSin),
		("inOutSin", Tween.inOutSin), ("inExp", Tween.inExp), ("outExp", Tween.outExp), ("inOutExp", Tween.inOutExp), ("inCirc", Tween.inCirc),
		("outCirc", Tween.outCirc), ("inOutCirc", Tween.inOutCirc), ("rebound", Tween.rebound), ("inBack", Tween.inBack), ("outBack", Tween.outBack),
		("inOutBack", Tween.inOutBack)
	};

	/// <summary>
	/// Passes when the absolute difference is at most the tolerance, 1e-4 by default; the message
	/// shows both values so a failing curve point can be read off directly.
	/// </summary>
	static void Near(float i_Expected, float i_Actual, string i_What, float i_Tolerance = 1e-4f)
	{
		Assert.True(Math.Abs(i_Expected - i_Actual) <= i_Tolerance, i_What + ": expected " + i_Expected + ", got " + i_Actual);
	}

	[Fact]
	public void Tween_CurvesClampOutsideZeroOne()
	{
		foreach (var (l_Name, f) in s_Curves)
		{
			// Exact equality, not Near: out-of-range input must clamp to exactly 0 and 1.
			Assert.True(f(-0.5f) == 0f, l_Name);
			Assert.True(f(1.5f) == 1f, l_Name);
		}
	}

	// out(x) = 1 - in(1-x); inOut(x) = in(2x)/2 on the first half and mirrors it: inOut(x) + inOut(1-x) = 1
	[Fact]
	public void Tween_OutAndInOutCurvesMirrorTheirInCurve()
	{
		// Each tuple holds the in, out and inOut forms of one curve family, under a name used in
		// failure messages.
		var l_Families = new (string, Func<float, float>, Func<float, float>, Func<float, float>)[]
		{
			("pow2", x => Tween.inPow(x, 2), x => Tween.outPow(x, 2), x => Tween.inOutPow(x, 2)),
			("pow3", x => Tween.inPow(x, 3), x => Tween.outPow(x, 3), x => Tween.inOutPow(x, 3)),
			("sin", Tween.inSin, Tween.outSin, Tween.inOutSin), ("exp", Tween.inExp, Tween.outExp, Tween.inOutExp),
			("circ", Tween.inCirc, Tween.outCirc, Tween.inOutCirc), ("back", Tween.inBack, Tween.outBack, Tween.inOutBack)
		};
		// 0.125 is exactly representable in binary, so x reaches 0, 0.125, …, 1 exactly and the
		// loop takes nine samples, including 1.
		foreach (var (l_Name, fIn, fOut, fInOut) in l_Families)
			for (float x = 0f; x <= 1f; x += 0.125f)
			{
				Near(1f - fIn(1f - x), fOut(x), l_Name + " out(" + x + ")", 2e-3f);
				Near(1f, fInOut(x) + fInOut(1f - x), l_Name + " inOut mirror(" + x + ")", 2e-3f);
				// back is checked only by the two mirror identities above.
				if (x < 0.5f && l_Name != "back")
					Near(fIn(2f * x) / 2f, fInOut(x), l_Name + " inOut(" + x + ")", 2e-3f);
			}
		// The midpoint is checked with the tight default tolerance rather than the loop's 2e-3.
		Near(0.5f, Tween.inOutCirc(0.5f), "inOutCirc(0.5)");
	}

	[Fact]
	public void Tween_ReboundArcsJoinAndEndAtOne()
	{
		Near(0f, Tween.rebound(0f), "rebound(0)");
		Near(1f, Tween.rebound(1f), "rebound(1)");
		// About 0.364, 0.727 and 0.909; values just left and right of each edge must agree within
		// 2e-3.
		foreach (float l_Edge in new[] { 1f / 2.75f, 2f / 2.75f, 2.5f / 2.75f })
			Near(Tween.rebound(l_Edge - 1e-4f), Tween.rebound(l_Edge + 1e-4f), "rebound at " + l_Edge, 2e-3f);
		Near(1f, Tween.impulse(0.25f, 4f), "impulse peak at 1/k");
	}

	// Time.time = 1 exactly: a zero time would read as a stopped timer
	static Timer NewTimer()
	{
		// Without the reset, the clock would carry over whatever time earlier tests left behind.
		FrameLoop.Reset();
		FrameLoop.Step(1f);
		return new Timer();
	}

	[Fact]
	public void Timer_PauseKeepsElapsedAndResumeGoesOn()
	{
		Timer t = NewTimer();
		t.start();
		FrameLoop.Step(2f);
		// A second start on a running timer keeps the elapsed time; it does not restart from zero.
		t.start();
		Near(2f, t.elapsedTime, "running");
		Near(2f, t.pause(), "pause");
		FrameLoop.Step(5f);
		Assert.False(t.isRunning());
		Near(2f, t.elapsedTime, "paused");
		t.start();
		FrameLoop.Step(1f);
		Near(3f, t.elapsedTime, "resumed");
		// pause(false) resumes, as start does.
		t.pause(false);
		Assert.True(t.isRunning());
		Near(0f, t.restart(), "restart");
		FrameLoop.Step(0.5f);
		Near(0.5f, t.elapsedTime, "restarted");
	}

	[Fact]
	public void Timer_LoopFiresEachPeriodAndDropsOvershoot()
	{
		Timer t = NewTimer();
		var l_Fired = new List<bool>();
		// Clock times after each step: 1, 1, 2, 3, 4, 5, 7.5, 9.25, 9.75. The first call starts
		// the timer at 1. It fires at 3 and 5, and again at 7.5 with 2.5 elapsed. Because the 0.5
		// overshoot is dropped, the next period counts from 7.5, so 9.25 (1.75 elapsed) does not
		// fire and 9.75 does. Counting from 7 would have fired at 9.25.
		foreach (float dt in new[] { 0f, 1f, 1f, 1f, 1f, 2.5f, 1.75f, 0.5f })
		{
			FrameLoop.Step(dt);
			l_Fired.Add(t.loop(2f));
		}
		Assert.Equal(new[] { false, false, true, false, true, true, false, true }, l_Fired);
	}

	[Fact]
	public void Timer_OnceFiresOnceUntilStopped()
	{
		Timer t = NewTimer();
		// The first call starts the timer at time 1; at 3 it fires, and later calls stay false
		// until stop lets the next call start over.
		Assert.False(t.once(2f));
		FrameLoop.Step(2f);
		Assert.True(t.once(2f));
		Assert.False(t.once(2f));
		FrameLoop.Step(5f);
		Assert.False(t.once(2f));
		t.stop();
		Assert.False(t.once(2f));
		FrameLoop.Step(2f);
		Assert.True(t.once(2f));
	}

	[Fact]
	public void Timer_CooldownAndExtendWindows()
	{
		Timer t = NewTimer();
		// true while no cooldown runs; a triggered call starts one and returns false.
		Assert.True(t.cooldown(false, 2f));
		Assert.False(t.cooldown(true, 2f));
		FrameLoop.Step(1f);
		// The re-trigger at time 2 does not restart the window: at 3 the cooldown, begun at 1, has
		// run its 2 seconds.
		Assert.False(t.cooldown(true, 2f));
		Assert.False(t.cooldown(false, 2f));
		FrameLoop.Step(1f);
		Assert.True(t.cooldown(false, 2f));
		Assert.False(t.isRunning());

		// Built without NewTimer, so the clock goes on from 3.
		Timer e = new Timer();
		Assert.False(e.extend(false, 1f));
		Assert.True(e.extend(true, 1f));
		FrameLoop.Step(0.75f);
		// Re-triggering at 3.75 restarts the window: at 4.5 only 0.75 has passed and the call is
		// true; at 5.0, 1.25 has passed and the call is false.
		Assert.True(e.extend(true, 1f));
		FrameLoop.Step(0.75f);
		Assert.True(e.extend(false, 1f));
		FrameLoop.Step(0.5f);
		Assert.False(e.extend(false, 1f));
	}

	/// <summary>
	/// Test client: the state logic reads the next state type from Next, and the hooks append
	/// "+Name" on entry and "-Name" on exit to Log.
	/// </summary>
	class Door : ITFSMClient
	{
		public TFSMState CurrentState { get; set; }
		public TFSMState PreviousState { get; set; }
		public Type Next;
		public List<string> Log = new List<string>();
	}
	/// <summary>
	/// A separate client type, so a separate set of registered states.
	/// </summary>
	class Gate : Door { }
	abstract class Logged : TFSMState
	{
		public override Type ExecuteStateLogic(ITFSMClient c) { return ((Door)c).Next; }
		public override void PrepareToExecute(ITFSMClient c) { ((Door)c).Log.Add("+" + GetType().Name); }
		public override void ExecutionDone(ITFSMClient c) { ((Door)c).Log.Add("-" + GetType().Name); }
	}
	class Shut : Logged { }
	class Open : Logged { }
	class Ajar : Logged { }

	[Fact]
	public void TFSM_ExecuteFollowsTheStateLogicThroughTheHooks()
	{
		TFSM fsm = new TFSM();
		Door d = new Door();
		Shut l_Shut = fsm.RegisterState<Shut>(d);
		Open l_Open = fsm.RegisterState<Open>(d);
		fsm.SetState(d, typeof(Shut));
		d.Next = typeof(Open);
		// Leaving Shut logs "-Shut" and entering Open logs "+Open"; SetState above logged "+Shut".
		fsm.Execute(d);
		Assert.Same(l_Open, d.CurrentState);
		Assert.Same(l_Shut, d.PreviousState);
		// A null next type leaves the state and the log unchanged.
		d.Next = null;
		fsm.Execute(d);
		// Ajar was never registered, so neither Execute nor SetState changes the state or the log.
		d.Next = typeof(Ajar);
		fsm.Execute(d);
		fsm.SetState(d, typeof(Ajar));
		Assert.Same(l_Open, d.CurrentState);
		// A transition to the current state still runs both hooks, giving "-Open +Open".
		d.Next = typeof(Open);
		fsm.Execute(d);
		Assert.Same(l_Open, d.PreviousState);
		Assert.Equal("+Shut -Shut +Open -Open +Open", string.Join(" ", d.Log));
	}

	[Fact]
	public void TFSM_StatesAreRegisteredOncePerClientType()
	{
		TFSM fsm = new TFSM();
		Shut l_Shut = fsm.RegisterState<Shut>(new Door());
		// A repeat registration for the same client type returns null and keeps the first
		// instance.
		Assert.Null(fsm.RegisterState<Shut>(typeof(Door)));
		Assert.Same(l_Shut, fsm.GetState(typeof(Door), typeof(Shut)));
		Shut l_GateShut = fsm.RegisterState<Shut>(typeof(Gate));
		Assert.NotSame(l_Shut, l_GateShut);
		Door a = new Door(), b = new Door();
		fsm.SetState(a, typeof(Shut));
		// States are shared by every client of one type: both doors hold the same Shut object.
		fsm.SetState(b, typeof(Shut));
		Assert.Same(l_Shut, a.CurrentState);
		Assert.Same(a.CurrentState, b.CurrentState);
		Assert.Null(fsm.GetState(a, typeof(Open)));
	}

	[Fact]
	public void UpdateManager_BroadcastsFrameEventsOrTheirUnpausableTwinsWhilePaused()
	{
		Harness.Boot();
		Assert.Same(Harness.Get<UpdateManager>("UpdateManager"), UpdateManager.Instance);
		var l_Count = new Dictionary<string, int>();
		var l_Handlers = new Dictionary<string, Callback>();
		// Counts() lists the counts in this order.
		foreach (string l_Event in new[] { "Update", "UpdateUnPausable", "LateUpdate", "LateUpdateUnPausable", "FixedUpdate", "FixedUpdateUnPausable", "Pause", "Resume" })
		{
			string e = l_Event;
			l_Count[e] = 0;
			// The handlers are stored so that the exact same delegates can be removed in finally.
			l_Handlers[e] = () => l_Count[e]++;
			Messenger.AddListener(e, l_Handlers[e]);
		}
		try
		{
			string Counts() { return string.Join(" ", l_Count.Values); }
			FrameLoop.Step(0.1f);
			// 0.1 s of frames gives one Update, one LateUpdate and five FixedUpdate broadcasts.
			Assert.Equal("1 0 1 0 5 0 0 0", Counts());
			UpdateManager.Instance.Pause();
			FrameLoop.Step(0.1f);
			// While paused, only the UnPausable twins advance, and Pause is broadcast once.
			Assert.Equal("1 1 1 1 5 5 1 0", Counts());
			UpdateManager.Instance.Resume();
			FrameLoop.Step(0.1f);
			Assert.Equal("2 1 2 1 10 5 1 1", Counts());
		}
		finally
		{
			// Removing the listeners stops these counters from outliving the test.
			foreach (var l_Pair in l_Handlers) Messenger.RemoveListener(l_Pair.Key, l_Pair.Value);
		}
	}

	// samples width apart along the path held (its last segment, tail repeated, curls < 8% of distanceMax past the head); kept until clear()
	[Fact]
	public void SplineTrail_HeldPointerLaysSamplesWidthApartAlongThePath()
	{
		Harness.Boot();
		GameObject l_Cam = new GameObject("TrailCamera");
		l_Cam.AddComponent<Camera>();
		l_Cam.tag = "MainCamera";
		l_Cam.transform.position = new Vector3(0, 0, -10);
		GameObject go = new GameObject("Trail");
		// The mesh is taken before the renderer is added; the renderer fills it in.
		Mesh l_Mesh = go.AddComponent<MeshFilter>().mesh;
		SplineTrailRenderer l_Trail = go.AddComponent<SplineTrailRenderer>();
		Input.SetMouseButton(0, true);
		for (int i = 0; i <= 60; i++)
		{
			go.transform.position = new Vector3(i * 0.35f, 0, 0);
			FrameLoop.Step(1f / 30f);
		}
		Vector3[] v = l_Mesh.vertices;
		// Each sample is a group of four vertices; the last group is left out of the count.
		int n = v.Length / 4 - 1;
		Assert.True(n > 150, "samples: " + n);
		Vector3 l_Last = Vector3.zero;
		for (int i = 0; i < n; i++)
		{
			// The first two vertices of a group straddle the sample; their midpoint, plus the
			// object position, gives the sample in world space.
			Vector3 l_Sample = (v[4 * i] + v[4 * i + 1]) / 2 + go.transform.position;
			Assert.True(l_Sample.x >= 0 && l_Sample.x <= 21f + 0.08f * l_Trail.distanceMax && Math.Abs(l_Sample.y) < 1e-3f && Math.Abs(l_Sample.z) < 1e-3f, "sample " + i + " at " + l_Sample);
			Assert.True(Math.Abs(v[4 * i].y - v[4 * i + 1].y) <= l_Trail.height + 1e-4f);
			if (i > 0)
				Near(l_Trail.width, l_Sample.x - l_Last.x, "spacing at " + i, 0.02f);
			l_Last = l_Sample;
		}
		Input.SetMouseButton(0, false);
		go.transform.position = new Vector3(30, 0, 0);
		FrameLoop.Step(1f / 30f);
		// Releasing the button leaves the mesh as it was, even though the object moves.
		Assert.Equal(v.Length, l_Mesh.vertices.Length);
		l_Trail.clear();
		Assert.Empty(l_Mesh.vertices);
		FrameLoop.Step(1f / 30f);
		Assert.Empty(l_Mesh.vertices);
		// a long trail (18,000 samples): only its last fadeDistance is meshed, within 16-bit vertex indices
		Input.SetMouseButton(0, true);
		for (int i = 0; i <= 200; i++)
		{
			go.transform.position = new Vector3(i * 9f, 0, 0);
			FrameLoop.Step(1f / 30f);
		}
		Input.SetMouseButton(0, false);
		// Meshing all 18,000 samples at four vertices each would need 72,000 vertices, beyond the
		// 65,535 that 16-bit indices can address.
		Assert.InRange(l_Mesh.vertices.Length, 1900, 2100);
		Assert.DoesNotContain("[Error]", Harness.Output.ToString());
	}

	// in, out and in again; the sheet holds the end margins, as the editor's GetValueEndPos leaves them; a step that does not divide the way stops on the end
	[Theory]
	[InlineData(40f)]
	[InlineData(30.5f)]
	public void StyleSheetMover_SlidesInOutAndInAgain(float i_TimeToMove)
	{
		Harness.Boot();
		GameObject go = new GameObject("Button");
		go.AddComponent<StyleSheet>();
		StyleSheetMover m = go.AddComponent<StyleSheetMover>();
		m.startPosition = new StyleSheetMover.margin { left = 100 };
		m.endPosition = new StyleSheetMover.margin { left = 20 };
		m.timeToMove = i_TimeToMove;
		m.GetValueEndPos();
		// One frame places the button at the start margin: left 100 maps to 960.
		FrameLoop.Step(1f / 30f);
		Near(960f, go.transform.position.x, "start");
		for (int l_Pass = 0; l_Pass < 2; l_Pass++)
		{
			m.askTransition();
			FrameLoop.Frames(10);
			// Example: with timeToMove 40, 10 frames cover 800/40 = 20 of the 80 units, leaving
			// left at 80, so x is 768.
			Near((100f - 800f / i_TimeToMove) / 100f * 960f, go.transform.position.x, "in, after 10 frames", 1e-3f);
			FrameLoop.Frames(40);
			Near(0.2f * 960f, go.transform.position.x, "in");
			// The mover does not write back into its start margin.
			Assert.Equal(100f, m.startPosition.left);
			if (l_Pass == 1)
				break;
			m.askTransition();
			FrameLoop.Frames(10);
			Near((20f + 720f / i_TimeToMove) / 100f * 960f, go.transform.position.x, "out, after 10 frames", 0.01f);	// the sheet places it one frame behind
			FrameLoop.Frames(40);
			Near(960f, go.transform.position.x, "out");
		}
	}
}
