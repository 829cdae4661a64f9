// Stand-in for Unity 4's UnityEngine (device and assets): Input, Screen, Application, Debug, Resources, TextAsset, LayerMask; settable by the host and tests.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Ended = 3 }
	public enum KeyCode { Escape = 27 }
	public enum ScreenOrientation { LandscapeLeft = 3 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Touch[] s_Touches = new Touch[0];
		static bool[] s_Held = new bool[3], s_WasHeld = new bool[3], s_Down = new bool[3], s_Up = new bool[3];
		static HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		// as Unity on a phone: the first touch also drives the mouse (position, button 0)
		public static void SetTouches(params Touch[] touches)
		{
			s_Touches = touches;
			s_Held[0] = s_Touches.Length > 0;
			if (s_Touches.Length > 0) mousePosition = s_Touches[0].position;
		}
		public static void SetMouseButton(int button, bool down) { s_Held[button] = down; }
		public static void PressKey(KeyCode k) { s_Pressed.Add(k); }

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int i) { return s_Touches[i]; }
		public static bool GetMouseButton(int b) { return s_Held[b]; }
		public static bool GetMouseButtonDown(int b) { return s_Down[b]; }
		public static bool GetMouseButtonUp(int b) { return s_Up[b]; }
		public static bool GetKeyDown(KeyCode k) { return s_KeysDown.Contains(k); }

		// edges seen by this frame
		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++) { s_Down[i] = s_Held[i] && !s_WasHeld[i]; s_Up[i] = !s_Held[i] && s_WasHeld[i]; s_WasHeld[i] = s_Held[i]; }
			s_KeysDown = new HashSet<KeyCode>(s_Pressed);
			s_Pressed.Clear();
		}
		internal static void Reset()
		{
			s_Touches = new Touch[0];
			s_Held = new bool[3]; s_WasHeld = new bool[3]; s_Down = new bool[3]; s_Up = new bool[3];
			s_Pressed.Clear(); s_KeysDown.Clear();
			mousePosition = acceleration = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are settable fields with a fixed default. Unity reports the real screen size
		/// through read-only properties.
		/// </summary>
		public static int width = 960, height = 640;
		public static ScreenOrientation orientation;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}

	public static class Application
	{
		static string s_DataPath;
		public static string persistentDataPath
		{
			// Resolves to a "data" folder under the current directory and creates it on every
			// read. Unity gives a platform save folder.
			get { if (s_DataPath == null) { s_DataPath = Path.GetFullPath("data"); } Directory.CreateDirectory(s_DataPath); return s_DataPath; }
			set { s_DataPath = value; }
		}
		public static string loadedLevelName = "";
		public static bool QuitRequested;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>
		/// Only sets QuitRequested and logs, so the program keeps running, unlike Unity, which
		/// closes the player.
		/// </summary>
		public static void Quit() { QuitRequested = true; Console.Out.WriteLine("Application.Quit"); }
		public static void LoadLevel(string name) { FrameLoop.RequestLoad(name); }
		internal static void Reset() { s_DataPath = null; loadedLevelName = ""; QuitRequested = false; }
	}

	public enum SystemLanguage { English = 10 }

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine("[Log] " + Line(message)); }
		public static void LogWarning(object message) { Console.Out.WriteLine("[Warning] " + Line(message)); }
		public static void LogError(object message) { Console.Out.WriteLine("[Error] " + Line(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		static string Line(object m) { return (m == null ? "Null" : m.ToString()).Replace("\r", "").Replace('\n', ' '); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
		public override string ToString() { return text; }
	}

	// the assets: prefabs the host registers, text files shipped beside the build, blank placeholders for art
	public static class Resources
	{
		internal static Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

		public static void RegisterPrefab(string path, GameObject prefab)
		{
			foreach (Transform t in prefab.transform.AllInHierarchy()) t.gameObject.m_Asset = true;
			if (prefab.transform.parent != null) prefab.transform.parent = null;
			Scene.RefreshActive(prefab);
			s_Prefabs[path] = prefab;
		}

		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type type)
		{
			if (type == null && s_Prefabs.TryGetValue(path, out GameObject go) && go) return go;
			if (type == null || type == typeof(TextAsset))
				foreach (string ext in new[] { ".xml", ".txt" })
				{
					string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
				}
			// Every texture path, existing or not, gives a blank 2x2 texture. Unity returns null
			// for a missing asset.
			if (type == typeof(Texture2D)) return new Texture2D(2, 2) { name = Path.GetFileName(path) };
			// Any untyped path starting with "Material" gives a new Diffuse material instead of a
			// loaded asset.
			if (type == null && path.StartsWith("Material")) return new Material(Shader.Find("Diffuse")) { name = Path.GetFileName(path) };
			return null;
		}
		/// <summary>
		/// Does nothing and returns void. Unity returns an AsyncOperation and frees unused assets.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

		static Dictionary<string, int> s_Names;
		static Dictionary<string, int> Names
		{
			get
			{
				if (s_Names != null) return s_Names;
				s_Names = new Dictionary<string, int>();
				string f = Path.Combine(AppContext.BaseDirectory, "Resources", "ProjectSettings", "Layers.txt");
				if (File.Exists(f))
					foreach (string line in File.ReadAllLines(f))
					{
						string[] p = line.Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
						if (p.Length == 2 && int.TryParse(p[0], out int n)) s_Names[p[1].Trim()] = n;
					}
				return s_Names;
			}
		}
		public static int NameToLayer(string name) { return Names.TryGetValue(name, out int n) ? n : -1; }
	}
}
