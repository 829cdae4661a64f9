// Host: the engine's part of a session - reads commands, feeds input, steps frames, prints what the game does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Every command and every frame runs through Guard, so one failing script does not end the
/// session. s_Files and the output writer hold state for the whole run.
/// </summary>
static class Program
{
	/// <summary>
	/// This is the fixed step that every Step passes to FrameLoop. It is also the deltaTime that
	/// each simulated touch reports.
	/// </summary>
	const float m_FRAME = 1f / 30f;
	/// <summary>
	/// Maps each file path to the last write time already seen, so Files reports a write only once.
	/// </summary>
	static readonly Dictionary<string, DateTime> s_Files = new Dictionary<string, DateTime>();

	static int Main(string[] args)
	{
		// Invariant culture keeps parsed and printed numbers free of the machine's locale, on this
		// thread and on new ones.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string l_Data = "./data", l_File = null;
		// "--data <dir>" sets the save folder, and any other argument becomes the command file,
		// with the last one winning. A trailing "--data" with no value is taken as the file name.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length) l_Data = args[++i];
			else l_File = args[i];
		}
		// From here on, all console output passes through Collapser, so identical consecutive
		// lines fold into one.
		Console.SetOut(new Collapser(Console.Out));
		Boot(l_Data);
		TextReader l_Input = l_File != null ? new StreamReader(l_File) : Console.In;
		string l_Line;
		// Reading ends at end of input or as soon as the game asks to quit, even if lines remain.
		while (!Application.QuitRequested && (l_Line = l_Input.ReadLine()) != null)
		{
			l_Line = l_Line.Trim();
			if (l_Line.Length == 0 || l_Line.StartsWith("#"))
				continue;
			// The echoed command starts with ">", which Collapser never folds, so repeated
			// commands each show.
			Console.WriteLine("> " + l_Line);
			// The trimmed line is non-empty, so a[0] always exists. Bad numbers make Parse throw,
			// and Guard reports that instead of stopping.
			Guard(() => Run(l_Line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)));
			// This catches writes from commands that step no frame, such as send or tilt.
			Files(true);
			// Flushing prints any pending repeat count and resets Collapser's last line, so output
			// never folds across two commands.
			Console.Out.Flush();
		}
		Console.Out.Flush();
		return 0;
	}

	// the start: save folder, scene builder, the boot scene and its first frame
	internal static void Boot(string i_Data)
	{
		// Files(false) records the files already present without printing them, so only writes
		// made during the session are listed.
		Directory.CreateDirectory(i_Data);
		Application.persistentDataPath = Path.GetFullPath(i_Data);
		Files(false);
		FrameLoop.SceneBuilder = LevelScene.Build;

		// The boot scene is built under Guard and then given one frame before any command runs.
		Guard(BootScene.Build);
		Step(1);
	}

	/// <summary>
	/// The word count of each usage string sets the minimum argument count, with one optional
	/// bracketed word allowed to be left out.
	/// </summary>
	static readonly Dictionary<string, string> s_Usage = new Dictionary<string, string>
	{
		{ "frames", "frames <n>" }, { "tap", "tap <x> <y>" }, { "drag", "drag <x1> <y1> <x2> <y2> <frames>" },
		{ "pinch", "pinch <x> <y> <gap1> <gap2> <frames>" },
		{ "key", "key <KeyCode>" }, { "tilt", "tilt <x> <y> <z>" }, { "send", "send <object> <method> [int|float|text]" },
		{ "touch", "touch <objectA> <objectB> [enter|stay|exit]" }, { "push", "push <object> <vx> <vy> <vz>" }, { "show", "show <object>" }
	};

	internal static void Run(string[] a)
	{
		if (!s_Usage.TryGetValue(a[0], out string l_Usage))
		{
			Console.WriteLine("[Host] unknown command " + a[0] + " (" + string.Join(", ", s_Usage.Keys) + ")");
			return;
		}
		// For "tap <x> <y>" there are 3 words, so a needs 3 entries. For "send <object> <method>
		// [int|float|text]" there are 4 words less 1 for the bracket, so 3.
		if (a.Length < l_Usage.Split(' ').Length - (l_Usage.Contains("[") ? 1 : 0))
		{
			Console.WriteLine("[Host] usage: " + l_Usage);
			return;
		}
		switch (a[0])
		{
			case "frames": Step(int.Parse(a[1])); break;
			// A tap takes two frames, Began then Ended at the same point. Lift then clears the
			// touches without stepping, so the next frame has no finger.
			case "tap":
				Vector2 l_Tap = new Vector2(F(a[1]), F(a[2]));
				Finger(l_Tap, Vector2.zero, TouchPhase.Began);
				Finger(l_Tap, Vector2.zero, TouchPhase.Ended);
				Lift();
				break;
			case "drag":
				Vector2 l_From = new Vector2(F(a[1]), F(a[2])), l_To = new Vector2(F(a[3]), F(a[4])), l_Prev = l_From;
				// A frame count of 0 or less still gives one Moved frame.
				int l_Frames = Math.Max(1, int.Parse(a[5]));
				Finger(l_From, Vector2.zero, TouchPhase.Began);
				for (int i = 1; i <= l_Frames; i++)
				{
					// Moved positions are spread evenly. From (0,0) to (100,0) over 4 frames gives
					// x = 25, 50, 75, 100, each with a delta of 25, so the drag lasts 4 + 2
					// frames.
					Vector2 l_Pos = l_From + (l_To - l_From) * ((float)i / l_Frames);
					Finger(l_Pos, l_Pos - l_Prev, TouchPhase.Moved);
					l_Prev = l_Pos;
				}
				Finger(l_To, Vector2.zero, TouchPhase.Ended);
				Lift();
				break;
			case "pinch": Pinch(new Vector2(F(a[1]), F(a[2])), F(a[3]), F(a[4]), Math.Max(1, int.Parse(a[5]))); break;
			case "key":
				if (!Enum.TryParse(a[1], true, out KeyCode l_Key))
				{
					Console.WriteLine("[Host] unknown key " + a[1]);
					break;
				}
				// The key press is followed by one frame so the game can read it.
				Input.PressKey(l_Key);
				Step(1);
				break;
			// The tilt stays set for all later frames and steps no frame itself.
			case "tilt": Input.acceleration = new Vector3(F(a[1]), F(a[2]), F(a[3])); break;
			case "send": Send(a); break;
			case "touch":
				// The optional phase gets its first letter uppercased to form a message suffix,
				// "stay" becoming "Stay". It defaults to "Enter".
				if (a.Length > 3 && a[3] != "enter" && a[3] != "stay" && a[3] != "exit")
					Console.WriteLine("[Host] usage: " + l_Usage);
				else
					Touch(a[1], a[2], a.Length > 3 ? char.ToUpper(a[3][0]) + a[3].Substring(1) : "Enter");
				break;
			case "push": Push(a[1], new Vector3(F(a[2]), F(a[3]), F(a[4]))); break;
			case "show": Show(a[1]); break;
		}
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// one frame with a finger down (the mouse follows the finger, as on a device)
	static void Finger(Vector2 i_Pos, Vector2 i_Delta, TouchPhase i_Phase)
	{
		// There is always a single finger with id 0, and the mouse is not set here.
		Input.SetTouches(new Touch { fingerId = 0, position = i_Pos, deltaPosition = i_Delta, deltaTime = m_FRAME, phase = i_Phase, tapCount = 1 });
		Step(1);
	}

	// two fingers about i_Center, their gap going from i_From to i_To (a pinch zoom)
	static void Pinch(Vector2 i_Center, float i_From, float i_To, int i_Frames)
	{
		float l_Prev = i_From;
		// The loop runs i_Frames + 2 times: Began at the starting gap, i_Frames Moved steps, and
		// Ended at the final gap. From 100 to 200 over 2 frames, the gaps are 100, 150, 200, 200
		// and each finger's delta is 0, 25, 25, 0.
		for (int i = 0; i <= i_Frames + 1; i++)
		{
			float l_Gap = i_From + (i_To - i_From) * Math.Min(i, i_Frames) / i_Frames;
			TouchPhase l_Phase = i == 0 ? TouchPhase.Began : i > i_Frames ? TouchPhase.Ended : TouchPhase.Moved;
			// The fingers sit half the gap to either side of the centre on x. Finger 0 moves
			// opposite to finger 1.
			Vector2 l_Half = new Vector2(l_Gap / 2f, 0f), l_Delta = new Vector2((l_Gap - l_Prev) / 2f, 0f);
			Input.SetTouches(new Touch { fingerId = 0, position = i_Center - l_Half, deltaPosition = Vector2.zero - l_Delta, deltaTime = m_FRAME, phase = l_Phase, tapCount = 1 },
				new Touch { fingerId = 1, position = i_Center + l_Half, deltaPosition = l_Delta, deltaTime = m_FRAME, phase = l_Phase, tapCount = 1 });
			Step(1);
			l_Prev = l_Gap;
		}
		Lift();
	}

	static void Lift()
	{
		Input.SetTouches();
	}

	static void Step(int n)
	{
		// Each frame is guarded on its own, so an exception in one frame does not skip the rest.
		// Files runs after each frame, so writes are listed under the frame that made them.
		for (int i = 0; i < n && !Application.QuitRequested; i++)
		{
			Guard(() => FrameLoop.Step(m_FRAME));
			Files(true);
		}
	}

	// UI buttons and animation events: SendMessage on the named object; a slider takes its new value
	static void Send(string[] a)
	{
		GameObject go = GameObject.Find(a[1]);
		if (go == null)
		{
			Console.WriteLine("[Host] no active object " + a[1]);
			return;
		}
		if (a.Length < 4)
		{
			go.SendMessage(a[2]);
			return;
		}
		// All remaining words are joined, so a text argument may contain spaces. Int is tried
		// before float, so "3" becomes an int, "3.5" a float and "two words" a string.
		string l_Text = string.Join(" ", a, 3, a.Length - 3);
		object l_Arg = l_Text;
		if (int.TryParse(l_Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int l_Int)) l_Arg = l_Int;
		else if (float.TryParse(l_Text, NumberStyles.Float, CultureInfo.InvariantCulture, out float l_Float)) l_Arg = l_Float;
		UISlider l_Slider = go.GetComponent<UISlider>();
		// A non-numeric text makes Convert.ToSingle throw, which Guard reports.
		if (l_Slider != null && a[2] == "Value")
			l_Slider.Value = Convert.ToSingle(l_Arg, CultureInfo.InvariantCulture);
		else
			go.SendMessage(a[2], l_Arg);
	}

	// physics contact in a phase (Enter, Stay, Exit): trigger messages on both sides when one collider is a trigger,
	// else collision messages on both
	static void Touch(string i_A, string i_B, string i_Phase)
	{
		GameObject l_A = GameObject.Find(i_A), l_B = GameObject.Find(i_B);
		if (l_A == null || l_B == null)
		{
			Console.WriteLine("[Host] no active object " + (l_A == null ? i_A : i_B));
			return;
		}
		// The collider is taken from the object itself, or else from the first one found in its
		// children.
		Collider l_CA = l_A.collider ?? l_A.GetComponentInChildren<Collider>(), l_CB = l_B.collider ?? l_B.GetComponentInChildren<Collider>();
		if (l_CA == null || l_CB == null)
		{
			Console.WriteLine("[Host] no collider on " + (l_CA == null ? i_A : i_B));
			return;
		}
		// One trigger on either side is enough for trigger messages, and each side receives the
		// other's collider.
		if (l_CA.isTrigger || l_CB.isTrigger)
		{
			Deliver(l_CA, "OnTrigger" + i_Phase, l_CB);
			Deliver(l_CB, "OnTrigger" + i_Phase, l_CA);
			return;
		}
		// The contact is the midpoint of each box's point closest to the other's position. With A
		// spanning x 0..2 at x 1 and B spanning x 4..6 at x 5, the closest points are 2 and 4, so
		// the contact is at 3.
		Vector3 l_Point = (Closest(l_CA.bounds, l_CB.transform.position) + Closest(l_CB.bounds, l_CA.transform.position)) * 0.5f;
		// The normal points from B to A. B gets it mirrored, together with the negated relative
		// velocity.
		Vector3 l_Normal = (l_CA.transform.position - l_CB.transform.position).normalized;
		Vector3 l_Velocity = Velocity(l_CA) - Velocity(l_CB);
		Deliver(l_CA, "OnCollision" + i_Phase, new Collision(l_CB, new[] { new ContactPoint(l_Point, l_Normal, l_CA, l_CB) }, l_Velocity));
		Deliver(l_CB, "OnCollision" + i_Phase, new Collision(l_CA, new[] { new ContactPoint(l_Point, -l_Normal, l_CB, l_CA) }, -l_Velocity));
	}

	// the velocity the physics would have given the object's body
	static void Push(string i_Name, Vector3 i_Velocity)
	{
		GameObject go = GameObject.Find(i_Name);
		Rigidbody l_Body = go != null ? go.rigidbody ?? go.GetComponentInChildren<Rigidbody>() : null;
		if (l_Body == null)
			Console.WriteLine(go == null ? "[Host] no active object " + i_Name : "[Host] no rigidbody on " + i_Name);
		else
			l_Body.velocity = i_Velocity;
	}

	// an inactive or destroyed object has no collider any more
	static void Deliver(Collider i_To, string i_Message, object i_Arg)
	{
		// Both the destroyed check and activeInHierarchy are read at delivery time, so the first
		// message can still cancel the second. DontRequireReceiver makes a missing handler a
		// no-op.
		if (i_To && i_To.gameObject.activeInHierarchy)
			i_To.gameObject.SendMessage(i_Message, i_Arg, SendMessageOptions.DontRequireReceiver);
	}

	static Vector3 Closest(Bounds b, Vector3 p)
	{
		// Clamps p into the box on each axis separately.
		return Vector3.Max(b.min, Vector3.Min(b.max, p));
	}

	static Vector3 Velocity(Collider c)
	{
		Rigidbody l_Body = c.attachedRigidbody;
		return l_Body != null ? l_Body.velocity : Vector3.zero;
	}

	// active flag, position and the texts under an object (inactive ones too)
	static void Show(string i_Path)
	{
		// GameObject.Find only sees active objects, so the hierarchy search is the fallback.
		GameObject go = GameObject.Find(i_Path) ?? FindInactive(i_Path);
		if (go == null)
		{
			Console.WriteLine("[Host] no object " + i_Path);
			return;
		}
		Vector3 p = go.transform.position, r = go.transform.eulerAngles;
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[Show] {0} active={1} pos=({2:0.##}, {3:0.##}, {4:0.##}) rot=({5:0.#}, {6:0.#}, {7:0.#})", i_Path, go.activeInHierarchy, p.x, p.y, p.z, r.x, r.y, r.z));
		// The children found include inactive ones and the object itself. A SpriteText's text
		// takes precedence over a control's text, and newlines print as " | ".
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
		{
			SpriteText l_Text = t.GetComponent<SpriteText>();
			AutoSpriteControlBase l_Control = t.GetComponent<AutoSpriteControlBase>();
			if (l_Text == null && l_Control == null)
				continue;
			string l_Value = l_Text != null ? l_Text.Text : l_Control.Text;
			UISlider l_Slider = l_Control as UISlider;
			Console.WriteLine("  " + PathOf(t, go.transform) + (t.gameObject.activeInHierarchy ? "" : " (hidden)") + ": \"" + (l_Value ?? "").Replace("\n", " | ") + "\""
				+ (l_Slider != null ? " value=" + l_Slider.Value.ToString("0.##", CultureInfo.InvariantCulture) : ""));
		}
	}

	static GameObject FindInactive(string i_Path)
	{
		// Matches either the whole path or a trailing part of it that starts after a "/". The
		// first match in root order wins.
		string l_Want = i_Path.Trim('/');
		foreach (GameObject l_Root in Make.Roots)
			if (l_Root)
				foreach (Transform t in l_Root.GetComponentsInChildren<Transform>(true))
				{
					string l_Full = PathOf(t, null);
					if (l_Full == l_Want || l_Full.EndsWith("/" + l_Want))
						return t.gameObject;
				}
		return null;
	}

	static string PathOf(Transform t, Transform i_Top)
	{
		string l_Path = t.name;
		for (Transform p = t.parent; p != null && p != i_Top; p = p.parent)
			l_Path = p.name + "/" + l_Path;
		// The object itself prints as ".", and with i_Top null the path runs up to the root.
		return t == i_Top ? "." : l_Path;
	}

	// files the game writes under persistentDataPath, in the order they were written
	static void Files(bool i_Print)
	{
		List<KeyValuePair<DateTime, string>> l_Written = new List<KeyValuePair<DateTime, string>>();
		foreach (string l_File in Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories))
		{
			DateTime l_Time = File.GetLastWriteTimeUtc(l_File);
			// Only new files, or files whose last write time changed, are collected. Two writes to
			// one file between checks show as one.
			if (s_Files.TryGetValue(l_File, out DateTime l_Old) && l_Old == l_Time)
				continue;
			s_Files[l_File] = l_Time;
			l_Written.Add(new KeyValuePair<DateTime, string>(l_Time, l_File));
		}
		// Sorting by write time lists files in the order the game wrote them.
		l_Written.Sort((x, y) => x.Key.CompareTo(y.Key));
		foreach (KeyValuePair<DateTime, string> l_File in l_Written)
			if (i_Print)
				Console.WriteLine("[File] written " + System.IO.Path.GetFileName(l_File.Value));
	}

	// an exception in a script: printed as the engine's console would, and the session goes on
	static void Guard(Action i_Action)
	{
		try
		{
			i_Action();
		}
		catch (Exception e)
		{
			string l_Where = "";
			// The first ".cs:line" frame is kept unless a frame under "/src/" appears, which is
			// preferred. A null stack trace leaves no location.
			foreach (string l_Line in e.StackTrace?.Split('\n') ?? new string[0])
				if (l_Line.Contains(".cs:line") && (l_Where == "" || l_Line.Contains("/src/")))
				{
					l_Where = " " + l_Line.Trim();
					if (l_Line.Contains("/src/")) break;
				}
			Console.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message + l_Where);
		}
	}

	// folds runs of the same line (a sound re-posted every frame) into one with a count
	class Collapser : TextWriter
	{
		readonly TextWriter m_Out;
		readonly StringBuilder m_Line = new StringBuilder();
		string m_Last;
		int m_Repeats;

		public Collapser(TextWriter i_Out) { m_Out = i_Out; }
		public override Encoding Encoding { get { return m_Out.Encoding; } }

		public override void Write(char c)
		{
			// A dropped '\r' makes "\r\n" line ends behave exactly like "\n".
			if (c == '\r') return;
			if (c != '\n') { m_Line.Append(c); return; }
			string l_Line = m_Line.ToString();
			m_Line.Clear();
			// Three identical lines print the first and then "  (x3)" once a different line
			// arrives or a flush occurs.
			if (l_Line == m_Last && !l_Line.StartsWith(">")) { m_Repeats++; return; }
			Release();
			m_Out.WriteLine(l_Line);
			m_Last = l_Line;
		}

		/// <summary>
		/// Every write goes through Write(char), so folding sees whole lines whatever overload the
		/// caller used.
		/// </summary>
		public override void Write(string s) { if (s != null) foreach (char c in s) Write(c); }
		public override void WriteLine(string s) { Write(s); Write('\n'); }

		void Release()
		{
			if (m_Repeats > 0) m_Out.WriteLine("  (x" + (m_Repeats + 1) + ")");
			m_Repeats = 0;
		}

		public override void Flush()
		{
			Release();
			// Clearing m_Last stops the first line after a flush from folding into the last line
			// before it.
			m_Last = null;
			m_Out.Flush();
		}
	}
}
