// Stand-in for Unity 4's UnityEngine (physics): colliders, rigidbodies holding values, raycasts against collider bounds; no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { VelocityChange = 2 }
	[Flags]
	public enum RigidbodyConstraints { FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezePosition = 14 }

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = ~4;

		/// <summary>
		/// Each collider is tested by its world-space bounds box, so a sphere is hit like the box
		/// around it; Unity tests the collider's real shape.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Object o in Scene.Live(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.IntersectRay(ray, out float d, out Vector3 n) && d <= distance)
					hits.Add(new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c });
			}
			// Hits come out nearest first here; Unity gives RaycastAll's hits in no set order.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(new Ray(origin, direction), distance, layerMask);
			hit = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Raycast(origin, direction, out RaycastHit h, distance, layerMask); }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		// the normal and the colliders are not read
		public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider) { this.point = point; }
	}

	public class Collision
	{
		// the relative velocity is not read
		public Collision(Collider other, ContactPoint[] contacts, Vector3 relativeVelocity) { collider = other; this.contacts = contacts; }
		public Collider collider { get; private set; }
		public ContactPoint[] contacts { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r) return r; } return null; }
		}
		// local box (center, half size) the bounds are built from
		internal virtual void LocalBox(out Vector3 center, out Vector3 half) { center = Vector3.zero; half = Vector3.one * 0.5f; }
		public Bounds bounds
		{
			get
			{
				LocalBox(out Vector3 c, out Vector3 h);
				Bounds b = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
				return b;
			}
		}
		internal bool IntersectRay(Ray ray, out float dist, out Vector3 normal)
		{
			Bounds b = bounds;
			Vector3 min = b.min, max = b.max;
			float tmin = 0f, tmax = float.PositiveInfinity;
			int axis = -1;
			dist = 0; normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f) { if (o < min[i] || o > max[i]) return false; continue; }
				float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			// as Unity: a ray starting inside a collider does not hit it
			if (axis < 0) return false;
			dist = tmin;
			normal[axis] = ray.direction[axis] > 0 ? -1f : 1f;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		internal override void LocalBox(out Vector3 c, out Vector3 h) { c = center; h = size * 0.5f; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override void LocalBox(out Vector3 c, out Vector3 h) { c = Vector3.zero; h = Vector3.one * radius; }
	}

	// the scripts only test for the type; the host builds none
	public class CapsuleCollider : Collider { }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float angularDrag;
		public bool isKinematic, useGravity, freezeRotation, detectCollisions;
		public RigidbodyConstraints constraints;
		bool m_Sleeping;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void Sleep() { m_Sleeping = true; velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { m_Sleeping = false; }
		public bool IsSleeping() { return m_Sleeping; }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			m_Sleeping = false;
			velocity += force;
		}
	}

	public class HingeJoint : Component
	{
		public bool useMotor;
	}
}
