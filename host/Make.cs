// Host: the editor's part - makes GameObjects, adds components and fills the fields an inspector would.
using System.Collections.Generic;
using UnityEngine;

static class Make
{
	// Roots the host made: "show" also finds inactive objects under them
	public static readonly List<GameObject> Roots = new List<GameObject>();
	static readonly List<GameObject> s_Asleep = new List<GameObject>();

	// A scene root, inactive until Wake, so that every field is filled before any Awake
	public static GameObject Root(string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = new Vector3(x, y, z);
		s_Asleep.Add(go);
		Roots.Add(go);
		return go;
	}

	// Wakes the roots in the order they were made (i_Keep: boot objects survive level loads)
	public static void Wake(bool i_Keep)
	{
		foreach (GameObject go in s_Asleep)
		{
			go.SetActive(true);
			if (i_Keep) Object.DontDestroyOnLoad(go);
		}
		s_Asleep.Clear();
		Roots.RemoveAll(r => r == null);
	}

	public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	// A prefab: built under an inactive root, then handed to Resources
	public static GameObject Prefab(string path, System.Action<GameObject> build)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		go.SetActive(false);
		build(go);
		Resources.RegisterPrefab(path, go);
		return go;
	}

	public static Material Mat(string name)
	{
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	public static MeshRenderer Mesh(GameObject go, string material)
	{
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = Mat(material);
		return r;
	}

	public static GameObject MeshChild(GameObject parent, string name, string material, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = Child(parent, name, x, y, z);
		Mesh(go, material);
		return go;
	}

	public static BoxCollider Box(GameObject go, bool trigger, float sx = 1, float sy = 1, float sz = 1)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.isTrigger = trigger;
		c.size = new Vector3(sx, sy, sz);
		return c;
	}

	public static SphereCollider Ball(GameObject go, bool trigger, float radius = 0.5f)
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.isTrigger = trigger;
		c.radius = radius;
		return c;
	}

	// A rigidbody, tagged so that CameraController pauses it during a flip
	public static Rigidbody Body(GameObject go)
	{
		go.tag = "PausePhysicsOnFlip";
		return go.AddComponent<Rigidbody>();
	}

	public static GameObject Particles(GameObject go, string material = "Particle")
	{
		go.AddComponent<ParticleEmitter>();
		go.AddComponent<ParticleAnimator>();
		go.AddComponent<ParticleRenderer>().sharedMaterial = Mat(material);
		return go;
	}

	public static Camera Cam(GameObject parent, string name, bool ortho)
	{
		Camera c = Child(parent, name).AddComponent<Camera>();
		c.orthographic = ortho;
		return c;
	}

	// EZ GUI pieces: each one a mesh with its sprite script
	public static SpriteText Text(GameObject parent, string name, float x = 0, float y = 0)
	{
		GameObject go = MeshChild(parent, name, "Font", x, y);
		return go.AddComponent<SpriteText>();
	}

	public static UIButton Button(GameObject parent, string name, float x = 0, float y = 0)
	{
		UIButton b = MeshChild(parent, name, "Button", x, y).AddComponent<UIButton>();
		b.width = 1f;
		b.height = 1f;
		return b;
	}

	public static PackedSprite Sprite(GameObject parent, string name, float x = 0, float y = 0)
	{
		return MeshChild(parent, name, "Sprite", x, y).AddComponent<PackedSprite>();
	}
}
