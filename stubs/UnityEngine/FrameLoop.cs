// Stand-in for Unity 4's UnityEngine (player loop): the scene registry, wake/enable/destroy, Instantiate, coroutines, Invoke, Time, and the FrameLoop the host steps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime, time, realtimeSinceStartup, fixedTime;
		public static float timeScale = 1f, fixedDeltaTime = 0.02f;
		public static int frameCount;
		internal static void Reset() { deltaTime = time = realtimeSinceStartup = fixedTime = 0; timeScale = 1f; frameCount = 0; }
	}

	public sealed class WaitForSeconds { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }

	public sealed class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Name;
		internal bool m_Done;
		internal float m_WakeTime;
		internal int m_WakeFrame;
		internal static List<Coroutine> s_All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
			if (routine == null || !owner || !owner.gameObject.m_LiveActive)
			{
				if (routine != null && owner) Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.m_Done = true;
				return c;
			}
			owner.m_Coroutines.Add(c);
			s_All.Add(c);
			c.Advance();
			return c;
		}
		internal void Stop() { m_Done = true; m_Owner.m_Coroutines.Remove(this); s_All.Remove(this); }
		internal bool Due { get { return Time.time >= m_WakeTime && Time.frameCount >= m_WakeFrame; } }
		// the scripts yield null, a number or WaitForSeconds: the next frame, or once the seconds have passed
		internal void Advance()
		{
			bool more;
			try { more = m_Routine.MoveNext(); }
			catch (Exception e) { Messages.Report(e); more = false; }
			if (m_Done) return;
			if (!more) { Stop(); return; }
			m_WakeFrame = Time.frameCount + 1;
			// Only WaitForSeconds is waited on. Any other yielded value, including a nested
			// coroutine or WaitForEndOfFrame, resumes next frame, whereas Unity waits for a nested
			// routine to finish.
			m_WakeTime = m_Routine.Current is WaitForSeconds w ? Time.time + w.m_Seconds : 0;
		}
	}

	internal static class Scene
	{
		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<Component> s_Components = new List<Component>();
		static List<Object> s_ToDestroy = new List<Object>();

		// live active components of a type
		internal static IEnumerable<Object> Live(Type t)
		{
			foreach (Component c in s_Components.ToArray())
				if (!c.m_Destroyed && t.IsInstanceOfType(c) && c.gameObject.IsLive && c.gameObject.activeInHierarchy) yield return c;
		}

		// Awake + OnEnable for a behaviour whose object is live and active
		internal static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_Destroyed || !c.gameObject.m_LiveActive) return;
			if (!mb.m_Awoken) { mb.m_Awoken = true; Messages.Call(mb, "Awake"); }
			if (mb.m_Enabled && !mb.m_Destroyed && c.gameObject.m_LiveActive) mb.SetEnabledState(true);
		}

		// after SetActive / reparenting / registration: fire the transitions of the whole subtree
		internal static void RefreshActive(GameObject root)
		{
			foreach (Transform t in root.transform.AllInHierarchy())
			{
				GameObject go = t.gameObject;
				bool now = go.IsLive && go.activeInHierarchy;
				if (now == go.m_LiveActive) continue;
				go.m_LiveActive = now;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
					if (now) Wake(mb);
					else
					{
						mb.SetEnabledState(false);
						mb.StopAllCoroutines();
					}
				}
			}
		}

		// Destroy: at the end of the frame
		internal static void DestroyLater(Object o) { s_ToDestroy.Add(o); }
		internal static void FlushDestroy()
		{
			Object[] due = s_ToDestroy.ToArray();
			s_ToDestroy.Clear();
			foreach (Object o in due) DestroyNow(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				List<Transform> all = go.transform.AllInHierarchy();
				foreach (Transform t in all)
					foreach (Component c in t.gameObject.m_Components.ToArray()) if (!(c is Transform)) Remove(c);
				if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
				foreach (Transform t in all)
				{
					s_Components.Remove(t);
					s_Objects.Remove(t.gameObject);
					t.m_Destroyed = true;
					t.gameObject.m_Destroyed = true;
					t.gameObject.m_LiveActive = false;
				}
			}
			// the scripts destroy game objects and their own components
			else Remove((Component)o);
		}

		static void Remove(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is MonoBehaviour mb)
			{
				mb.SetEnabledState(false);
				mb.StopAllCoroutines();
				if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
			}
			c.gameObject.m_Components.Remove(c);
			s_Components.Remove(c);
			c.m_Destroyed = true;
		}

		// Instantiate: clone the hierarchy, copy serialized fields with references inside it remapped, then wake it
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The thing you want to instantiate is null.");
			// the scripts instantiate game objects and light probes
			GameObject src = original as GameObject;
			if (src == null) return original.CloneAsset();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			GameObject copy = CloneTree(src.transform, null, map, pairs).gameObject;
			copy.name = src.name + "(Clone)";
			// A clone of a registered prefab is made active even when the prefab was inactive.
			// Unity's Instantiate keeps the source root's active flag.
			if (src.m_Asset) copy.m_ActiveSelf = true;
			copy.transform.position = pos ?? src.transform.position;
			copy.transform.rotation = rot ?? src.transform.rotation;
			foreach (var (a, b) in pairs) CopyFields(a, b, map);
			foreach (Transform t in copy.transform.AllInHierarchy()) t.gameObject.m_LiveActive = false;
			RefreshActive(copy);
			return copy;
		}

		static Transform CloneTree(Transform src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject s = src.gameObject, d = new GameObject(s.name);
			d.m_LiveActive = false;
			d.m_ActiveSelf = s.m_ActiveSelf;
			d.tag = s.tag;
			d.layer = s.layer;
			map[s] = d;
			map[src] = d.transform;
			if (parent != null) { d.transform.m_Parent = parent; parent.m_Children.Add(d.transform); }
			d.transform.m_LocalPosition = src.m_LocalPosition;
			d.transform.m_LocalRotation = src.m_LocalRotation;
			d.transform.m_LocalScale = src.m_LocalScale;
			foreach (Component c in s.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : c.CloneComponent();
				d.Attach(n);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (Transform ch in src.m_Children) CloneTree(ch, d.transform, map, pairs);
			return d.transform;
		}

		static void CopyFields(Component a, Component b, Dictionary<Object, Object> map)
		{
			if (a is Behaviour ba) ((Behaviour)b).m_Enabled = ba.m_Enabled;
			if (a is MonoBehaviour) CopySerialized(a, b, a.GetType(), typeof(MonoBehaviour), map);
			else b.RemapClone(map);
		}

		static void CopySerialized(object a, object b, Type t, Type stop, Dictionary<Object, Object> map)
		{
			for (Type k = t; k != null && k != stop && k != typeof(object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					// Only public fields are copied. Private fields marked SerializeField are
					// skipped and public NonSerialized fields are copied, the opposite of Unity's
					// Instantiate in both cases.
					if (!f.IsPublic || !Serializable(f.FieldType)) continue;
					f.SetValue(b, CloneValue(f.GetValue(a), map));
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType);
		}

		internal static object CloneValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array arr)
			{
				Array n = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) n.SetValue(CloneValue(arr.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && t.IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in list) n.Add(CloneValue(e, map));
				return n;
			}
			bool own = t.Namespace == "UnityEngine";
			if (own && t.IsValueType || !own && !Serializable(t)) return v;
			object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			if (own) CopyAll(v, c, t, map); else CopySerialized(v, c, t, typeof(object), map);
			return c;
		}

		static void CopyAll(object a, object b, Type t, Dictionary<Object, Object> map)
		{
			for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					f.SetValue(b, CloneValue(f.GetValue(a), map));
		}

		internal static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (go.transform.parent == null) try { DestroyNow(go); } catch (Exception e) { Debug.LogError(e); }
			s_Objects.Clear();
			s_Components.Clear();
			s_ToDestroy.Clear();
			Coroutine.s_All.Clear();
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (Component c in s_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && mb.gameObject.m_LiveActive) yield return mb;
		}

		internal static void StartPending()
		{
			foreach (MonoBehaviour mb in Running())
				if (!mb.m_Started && mb.m_Enabled && mb.gameObject.m_LiveActive) { mb.m_Started = true; Messages.Call(mb, "Start"); }
		}

		internal static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in Running())
			{
				if (!mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.gameObject.m_LiveActive) continue;
				Messages.Call(mb, message);
			}
		}

		internal static void RunCoroutines()
		{
			foreach (Coroutine c in Coroutine.s_All.ToArray())
				if (!c.m_Done && c.Due) c.Advance();
		}
	}

	public static class FrameLoop
	{
		public static Action<string> SceneBuilder;
		internal static string s_PendingLevel;
		static bool s_InFrame;

		public static void Step(float deltaTime)
		{
			s_InFrame = true;
			try
			{
				Time.deltaTime = deltaTime * Time.timeScale;
				Time.time += Time.deltaTime;
				// Real time advances only by the host's step, ignoring timeScale. It follows the
				// steps taken, not the wall clock as in Unity.
				Time.realtimeSinceStartup += deltaTime;
				Time.frameCount++;
				Input.BeginFrame();
				Scene.StartPending();
				float frameDelta = Time.deltaTime;
				// There is no maximumDeltaTime cap, so a long step runs every fixed step it
				// covers. For example, Step(1f) with fixedDeltaTime 0.02 calls FixedUpdate 50
				// times, while Unity limits this catch-up by default.
				while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
				{
					Time.fixedTime += Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					Scene.CallAll("FixedUpdate");
				}
				Time.deltaTime = frameDelta;
				Scene.StartPending();
				Scene.CallAll("Update");
				Scene.RunCoroutines();
				Animation.TickAll(Time.deltaTime);
				Scene.CallAll("LateUpdate");
				Scene.FlushDestroy();
			}
			finally { s_InFrame = false; }
			if (s_PendingLevel != null) { string l = s_PendingLevel; s_PendingLevel = null; LoadLevelNow(l); }
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Step(1f / 30f); }

		internal static void RequestLoad(string level)
		{
			// Called outside Step, the level loads at once, and current objects are destroyed
			// before LoadLevel returns. Unity waits for the end of the frame.
			if (s_InFrame) s_PendingLevel = level;
			else LoadLevelNow(level);
		}

		static void LoadLevelNow(string level)
		{
			Scene.FlushDestroy();
			foreach (GameObject go in Scene.s_Objects.ToArray())
				if (go.transform.parent == null && !go.m_DontDestroy && !go.m_Asset) Scene.DestroyNow(go);
			Application.loadedLevelName = level;
			if (SceneBuilder != null) SceneBuilder(level);
		}

		public static void Reset()
		{
			Scene.Reset();
			Resources.s_Prefabs.Clear();
			Time.Reset();
			Input.Reset();
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Application.Reset();
			LightmapSettings.lightProbes = null;
			s_PendingLevel = null;
		}
	}
}
