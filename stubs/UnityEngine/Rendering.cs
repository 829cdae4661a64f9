// Stand-in for Unity 4's UnityEngine (rendering, animation, audio, legacy particles): components that hold state only; Camera projects plainly.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { name = source.name; shader = source.shader; m_Colors = new Dictionary<string, Color>(source.m_Colors); m_Textures = new Dictionary<string, Texture>(source.m_Textures); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string property, Color c) { m_Colors[property] = c; }
		public Color GetColor(string property) { return m_Colors.TryGetValue(property, out Color c) ? c : Color.white; }
		public void SetTexture(string property, Texture t) { m_Textures[property] = t; }
		public Texture GetTexture(string property) { return m_Textures.TryGetValue(property, out Texture t) ? t : null; }
		internal override Object CloneAsset() { return new Material(this); }
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material m_Material;
		int m_MaterialOwner;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Transform lightProbeAnchor;
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_MaterialOwner = 0; } }
		// as Unity: the first read of .material gives this renderer its own copy
		public Material material
		{
			get
			{
				if (m_MaterialOwner != GetInstanceID())
				{
					m_Material = m_Material != null ? new Material(m_Material) : new Material(Shader.Find("Diffuse"));
					m_MaterialOwner = GetInstanceID();
				}
				return m_Material;
			}
			set { m_Material = value; m_MaterialOwner = GetInstanceID(); }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
	}
	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
		public bool orthographic;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int rendered { get; private set; }

		// the first enabled, active camera tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (Object o in Scene.Live(typeof(Camera))) { Camera c = (Camera)o; if (c.enabled && c.CompareTag("MainCamera")) return c; }
				return null;
			}
		}
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public float aspect { get { return pixelWidth / pixelHeight; } }
		public void Render() { rendered++; }

		// half size of the view at distance z
		Vector2 HalfView(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 h = HalfView(l.z);
			if (h.y == 0) return new Vector3(0.5f, 0.5f, l.z);
			return new Vector3(0.5f + l.x / h.x * 0.5f, 0.5f + l.y / h.y * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 h = HalfView(v.z);
			Vector3 l = new Vector3((v.x - 0.5f) * 2f * h.x, (v.y - 0.5f) * 2f * h.y, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth + rect.x * Screen.width, v.y * pixelHeight + rect.y * Screen.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3((s.x - rect.x * Screen.width) / pixelWidth, (s.y - rect.y * Screen.height) / pixelHeight, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
	}

	public sealed class LightProbes : Object
	{
		public float[] coefficients = new float[0];
		public int count { get { return coefficients.Length / 27; } }
		internal override Object CloneAsset() { LightProbes p = (LightProbes)base.CloneAsset(); p.coefficients = (float[])coefficients.Clone(); return p; }
	}
	public static class LightmapSettings { public static LightProbes lightProbes; }
	public static class RenderSettings { public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); }

	public static class Gizmos
	{
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	// ---- animation: states advance with the frame loop; IsPlaying until the clip length has elapsed (Once/Clamp)
	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal bool m_Playing;
		public string name;
		public AnimationClip clip;
		public float time, speed = 1f, weight;
		public int layer;
		public WrapMode wrapMode;
		public bool enabled { get { return m_Playing; } set { m_Playing = value; } }
		public float length { get { return clip.length; } set { clip.length = value; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;

		// a clip the host never added is made on first use, one second long
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = m_States.Find(x => x.name == name);
				if (s == null) { AddClip(new AnimationClip { name = name }, name); s = m_States[m_States.Count - 1]; }
				return s;
			}
		}
		public void AddClip(AnimationClip c, string name)
		{
			if (string.IsNullOrEmpty(c.name)) c.name = name;
			m_States.RemoveAll(x => x.name == name);
			m_States.Add(new AnimationState { name = name, clip = c, wrapMode = c.wrapMode });
			if (clip == null) clip = c;
		}
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[name];
			foreach (AnimationState o in m_States) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) Halt(o);
			// as Unity: a clip already playing is not rewound
			if (!s.m_Playing) s.time = 0;
			s.weight = 1f;
			s.m_Playing = true;
			return true;
		}
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(name, mode); }
		public void Blend(string name, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState s = this[name];
			if (!s.m_Playing) { s.time = 0; s.m_Playing = true; }
			s.weight = targetWeight;
		}
		public void Stop() { foreach (AnimationState s in m_States) Halt(s); }
		public void Stop(string name) { Halt(this[name]); }
		static void Halt(AnimationState s) { s.m_Playing = false; s.time = 0; s.weight = 0; }
		public bool IsPlaying(string name) { AnimationState s = m_States.Find(x => x.name == name); return s != null && s.m_Playing; }
		public bool isPlaying { get { return m_States.Exists(s => s.m_Playing); } }

		internal void Tick(float dt)
		{
			foreach (AnimationState s in m_States)
			{
				if (!s.m_Playing) continue;
				s.time += dt * s.speed;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode != WrapMode.Default ? wrapMode : s.clip.wrapMode;
				if ((w == WrapMode.Once || w == WrapMode.Default) && (s.speed >= 0 ? s.time >= s.length : s.time <= 0)) Halt(s);
			}
		}
		internal static void TickAll(float dt)
		{
			foreach (Object o in Scene.Live(typeof(Animation))) { Animation a = (Animation)o; if (a.enabled) a.Tick(dt); }
		}
	}

	// ---- audio: state only
	public class AudioClip : Object { public float length; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, time;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; time = 0; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	// ---- legacy particles: state only
	public class ParticleEmitter : Component
	{
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool emit = true;
	}
	public class ParticleAnimator : Component
	{
		public Vector3 force;
	}
}
