// Stand-in for Unity 4's UnityEngine (object model): Object, GameObject, Component, Behaviour, MonoBehaviour, messages, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int s_NextId = 1;
		int m_InstanceID = s_NextId++;
		internal bool m_Destroyed;
		string m_Name = "";
		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return m_InstanceID; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.m_Destroyed, bn = (object)b == null || b.m_Destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.m_Destroyed; }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && m_Destroyed; }
		public override int GetHashCode() { return m_InstanceID; }
		/// <summary>
		/// This uses the short type name, so a Transform prints as "Cube (Transform)"; Unity prints
		/// the full name, "Cube (UnityEngine.Transform)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { if (o) Scene.DestroyLater(o); }
		public static void DestroyObject(Object o) { Destroy(o); }
		public static void DestroyImmediate(Object o) { if (o) Scene.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Scene.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Scene.Clone(original, position, rotation); }
		// non-scene objects (light probes): a plain copy
		internal virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.m_InstanceID = s_NextId++; return o; }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_LiveActive, m_DontDestroy, m_Asset;
		Transform m_Transform;
		/// <summary>
		/// Any string is accepted here, whereas Unity rejects a tag that is not defined in the tag
		/// manager.
		/// </summary>
		public string tag = "Untagged";
		int m_Layer;
		public int layer { get { return m_Layer; } set { if (value < 0 || value > 31) Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); else m_Layer = value; } }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Scene.s_Objects.Add(this);
			m_LiveActive = true;
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Scene.RefreshActive(this);
		}

		public Component AddComponent(Type t)
		{
			if (t == typeof(Transform)) return m_Transform;
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			if (c is MonoBehaviour) Scene.Wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			Scene.s_Components.Add(c);
		}

		public Component GetComponent(Type t)
		{
			foreach (Component c in m_Components) if (!c.m_Destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type t) { List<Component> l = new List<Component>(); foreach (Component c in m_Components) if (!c.m_Destroyed && t.IsInstanceOfType(c)) l.Add(c); return l.ToArray(); }
		public T[] GetComponents<T>() where T : Component { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)c); }
		public Component GetComponentInChildren(Type t)
		{
			foreach (Transform tr in transform.AllInHierarchy())
				if (tr.gameObject.activeInHierarchy) { Component c = tr.gameObject.GetComponent(t); if (c) return c; }
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			foreach (Transform tr in transform.AllInHierarchy())
				if (includeInactive || tr.gameObject.activeInHierarchy) l.AddRange(tr.gameObject.GetComponents(t));
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c); }

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Messages.Send(this, method, value, options); }
		public void SendMessage(string method, SendMessageOptions options) { Messages.Send(this, method, null, options); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Scene.s_Objects.ToArray())
			{
				if (!go.IsLive || !go.activeInHierarchy || go.name != parts[0]) continue;
				if (path.StartsWith("/") && go.transform.parent != null) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		/// <summary>
		/// An undefined tag just gives an empty array in this stub, whereas Unity throws
		/// UnityException saying the tag is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Scene.s_Objects) if (go.IsLive && go.tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}

		internal bool IsLive { get { return !m_Destroyed && !m_Asset; } }
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject?.transform; } }
		public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; } }
		/// <summary>
		/// This is write-only here, whereas Unity's Component.tag can also be read.
		/// </summary>
		public string tag { set { m_GameObject.tag = value; } }
		public Component GetComponent(Type t) { return m_GameObject.GetComponent(t); }
		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Animation animation { get { return m_GameObject.animation; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public AudioSource audio { get { return m_GameObject.audio; } }

		// built-in components: a copy of their state, references inside the cloned hierarchy remapped
		internal virtual Component CloneComponent() { return (Component)CloneAsset(); }
		internal void RemapClone(Dictionary<Object, Object> map)
		{
			for (Type k = GetType(); k != typeof(Component); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					f.SetValue(this, Scene.CloneValue(f.GetValue(this), map));
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.m_Awoken && !m_Destroyed && m_GameObject.m_LiveActive) mb.SetEnabledState(value);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_OnEnabled;
		internal List<Coroutine> m_Coroutines = new List<Coroutine>();

		// OnEnable and OnDisable alternate, once each
		internal void SetEnabledState(bool on)
		{
			if (on == m_OnEnabled) return;
			m_OnEnabled = on;
			Messages.Call(this, on ? "OnEnable" : "OnDisable");
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value != null ? 1 : 0) ?? Messages.Find(GetType(), methodName, -1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return Coroutine.Start(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_Name == methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop(); }

		// nothing is ever Invoked: there is nothing to cancel
		public void CancelInvoke(string methodName) { }
	}

	public class ScriptableObject : Object { }

	// Unity's messages: found by name (private too), the most derived declaration wins, cached per type
	internal static class Messages
	{
		static Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

		// argCount -1: any
		internal static MethodInfo Find(Type t, string name, int argCount)
		{
			var key = (t, name, argCount);
			if (s_Cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
			{
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (argCount < 0 ? n <= 1 : n == argCount) { found = m; break; }
				}
				if (found != null) break;
			}
			s_Cache[key] = found;
			return found;
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name, 0);
			if (m != null) Invoke(mb, m, null);
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				if (m.Invoke(mb, args) is IEnumerator e && m.Name != "OnDestroy" && m.Name != "OnDisable") Coroutine.Start(mb, e, m.Name);
			}
			catch (TargetInvocationException ex) when (ex.InnerException != null)
			{
				// as Unity: the exception is logged and the frame goes on
				Report(ex.InnerException);
			}
		}

		internal static void Report(Exception e)
		{
			// Only the first stack-trace line is logged, through Debug.LogError; Unity logs an
			// uncaught script exception with its full stack trace.
			string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + at);
		}

		// on every MonoBehaviour of the object (Unity calls disabled ones too)
		internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool any = false, hasArg = value != null;
			// as Unity: inactive objects get no message
			Component[] all = !go.m_Destroyed && go.activeInHierarchy ? go.m_Components.ToArray() : new Component[0];
			foreach (Component c in all)
			{
				if (!(c is MonoBehaviour mb) || c.m_Destroyed) continue;
				// as Unity: a value reaches a method that takes one parameter or none; no value, only one that takes none
				MethodInfo m = Find(c.GetType(), name, hasArg ? 1 : 0) ?? (hasArg ? Find(c.GetType(), name, 0) : null);
				if (m == null) continue;
				any = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
				{
					object v = value;
					Type pt = ps[0].ParameterType;
					if (!pt.IsInstanceOfType(v))
					{
						try { v = pt.IsEnum ? Enum.ToObject(pt, v) : Convert.ChangeType(v, pt); }
						catch (Exception) { Debug.LogError("SendMessage " + name + ": the argument does not fit " + c.GetType().Name + "." + name); continue; }
					}
					args = new[] { v };
				}
				Invoke(mb, m, args);
			}
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	/// <summary>
	/// The menu name is dropped here, whereas Unity's ContextMenu keeps it in its menuItem field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
}

namespace UnityEngine.Scripting
{
	// Only has to exist: scripts import it
	internal static class NamespaceMarker { }
}
