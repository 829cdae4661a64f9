// Stand-in for Unity 4's UnityEngine (rendering, animation, audio, legacy particles): components that hold state only; Camera projects plainly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { SolidColor = 2 }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum PlayMode { StopSameLayer = 0 }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, even an unknown one; Unity returns null when no shader
		/// has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		// the size is not read
		public Texture2D(int width, int height) { }
	}
	public class RenderTexture : Texture { }

	public class Material : Object
	{
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; name = shader.name; }
		public Material(Material source) { name = source.name; shader = source.shader; m_Colors = new Dictionary<string, Color>(source.m_Colors); m_Textures = new Dictionary<string, Texture>(source.m_Textures); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string property, Color c) { m_Colors[property] = c; }
		public Color GetColor(string property) { return m_Colors.TryGetValue(property, out Color c) ? c : Color.white; }
		public void SetTexture(string property, Texture t) { m_Textures[property] = t; }
		public Texture GetTexture(string property) { return m_Textures.TryGetValue(property, out Texture t) ? t : null; }
	}

	public class Renderer : Component
	{
		Material m_Material;
		int m_MaterialOwner;
		/// <summary>
		/// Starts false here; a renderer newly added in Unity starts enabled.
		/// </summary>
		public bool enabled;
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
		public Vector2[] uv;
		public int[] triangles;
		public void Clear() { vertices = new Vector3[0]; }
	}
	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// nearClipPlane starts at 0 here; a new Unity camera starts at 0.3.
		/// </summary>
		public float fieldOfView = 60f, nearClipPlane, orthographicSize = 5f;
		public bool orthographic;
		public Color backgroundColor;
		public CameraClearFlags clearFlags;
		public RenderTexture targetTexture;

		// the first enabled, active camera tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (Object o in Scene.Live(typeof(Camera))) { Camera c = (Camera)o; if (c.enabled && c.gameObject.tag == "MainCamera") return c; }
				return null;
			}
		}
		// nothing is drawn
		public void Render() { }

		// half size of the view at distance z
		Vector2 HalfView(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * ((float)Screen.width / Screen.height), h);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 h = HalfView(l.z);
			Vector2 v = h.y == 0 ? new Vector2(0.5f, 0.5f) : new Vector2(0.5f + l.x / h.x * 0.5f, 0.5f + l.y / h.y * 0.5f);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector2 h = HalfView(s.z);
			Vector3 l = new Vector3((s.x / Screen.width - 0.5f) * 2f * h.x, (s.y / Screen.height - 0.5f) * 2f * h.y, s.z);
			return transform.position + transform.rotation * l;
		}
	}

	public sealed class LightProbes : Object
	{
		public float[] coefficients = new float[0];
		public int count { get { return coefficients.Length / 27; } }
		internal override Object CloneAsset() { LightProbes p = (LightProbes)base.CloneAsset(); p.coefficients = (float[])coefficients.Clone(); return p; }
	}
	public static class LightmapSettings { public static LightProbes lightProbes; }
	public static class RenderSettings { public static Color ambientLight; }

	public static class Gizmos
	{
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	// ---- animation: states advance with the frame loop; IsPlaying until the clip length has elapsed (Once)
	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class AnimationState
	{
		internal bool m_Playing;
		public string name;
		public AnimationClip clip;
		public float time;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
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
				// Unity returns null for a name with no state instead of adding one.
				if (s == null) { AddClip(new AnimationClip { name = name }, name); s = m_States[m_States.Count - 1]; }
				return s;
			}
		}
		public void AddClip(AnimationClip c, string name)
		{
			m_States.RemoveAll(x => x.name == name);
			m_States.Add(new AnimationState { name = name, clip = c });
			if (clip == null) clip = c;
		}

		public bool Play() { return clip != null && Play(clip.name); }
		// every state is on the one layer: playing one stops the others
		public bool Play(string name)
		{
			AnimationState s = this[name];
			foreach (AnimationState o in m_States) if (o != s) Halt(o);
			// as Unity: a clip already playing is not rewound
			if (!s.m_Playing) s.time = 0;
			s.m_Playing = true;
			// Always true here; Unity's Play returns false when no clip has that name.
			return true;
		}
		/// <summary>
		/// The fade length and mode are ignored: the state starts and the others stop at once,
		/// where Unity fades between them over fadeLength.
		/// </summary>
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(name); }
		public void Blend(string name, float targetWeight, float fadeLength)
		{
			AnimationState s = this[name];
			if (!s.m_Playing) { s.time = 0; s.m_Playing = true; }
		}
		public void Stop() { foreach (AnimationState s in m_States) Halt(s); }
		public void Stop(string name) { Halt(this[name]); }
		static void Halt(AnimationState s) { s.m_Playing = false; s.time = 0; }
		public bool IsPlaying(string name) { AnimationState s = m_States.Find(x => x.name == name); return s != null && s.m_Playing; }
		public bool isPlaying { get { return m_States.Exists(s => s.m_Playing); } }

		internal void Tick(float dt)
		{
			foreach (AnimationState s in m_States)
			{
				if (!s.m_Playing) continue;
				s.time += dt;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if ((w == WrapMode.Once || w == WrapMode.Default) && s.time >= s.length) Halt(s);
			}
		}
		internal static void TickAll(float dt)
		{
			foreach (Object o in Scene.Live(typeof(Animation))) { Animation a = (Animation)o; if (a.enabled) a.Tick(dt); }
		}
	}

	// ---- audio: state only
	public class AudioSource : Behaviour
	{
		public float volume = 1f;
	}
	public class AudioListener : Behaviour { }

	// ---- legacy particles: state only
	public class ParticleEmitter : Component
	{
		public bool enabled, emit;
	}
	public class ParticleAnimator : Component
	{
		public Vector3 force;
	}
}
