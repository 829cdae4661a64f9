// Stand-in for the Fabric audio plug-in: EventManager records posted events and which ones play; no sound.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
	public enum EventAction { PlaySound, StopSound, SetVolume }

	public class PostedEvent
	{
		public readonly string Name;
		public readonly EventAction Action;
		public readonly GameObject Target;
		public readonly float Time;

		public PostedEvent(string name, EventAction action, GameObject target, float time)
		{
			Name = name; Action = action; Target = target; Time = time;
		}
	}

	public class FabricManager : MonoBehaviour
	{
		public static FabricManager Instance;

		void Awake() { Instance = this; }

		void OnDestroy() { if (Instance == this) Instance = null; }
	}

	public class EventManager : MonoBehaviour
	{
		public static EventManager Instance;

		public List<PostedEvent> Posted = new List<PostedEvent>();
		public Dictionary<string, float> EventLengths = new Dictionary<string, float>();
		public Dictionary<string, float> Volumes = new Dictionary<string, float>();
		// sons en cours (le dernier PlaySound par evenement et objet)
		List<PostedEvent> m_Playing = new List<PostedEvent>();

		void Awake() { Instance = this; }

		void OnDestroy() { if (Instance == this) Instance = null; }

		public bool PostEvent(string eventName, EventAction action, object parameter, GameObject parentGameObject)
		{
			PostedEvent l_Event = new PostedEvent(eventName, action, parentGameObject, UnityEngine.Time.realtimeSinceStartup);
			Posted.Add(l_Event);
			System.Console.WriteLine("[Audio] " + eventName + " " + action + (parameter != null ? " " + parameter : ""));
			switch (action)
			{
				case EventAction.PlaySound:
					m_Playing.RemoveAll(e => e.Name == eventName && e.Target == parentGameObject);
					m_Playing.Add(l_Event);
					break;
				case EventAction.StopSound:
					m_Playing.RemoveAll(e => e.Name == eventName && (parentGameObject == null || e.Target == parentGameObject));
					break;
				case EventAction.SetVolume: Volumes[eventName] = System.Convert.ToSingle(parameter); break;
			}
			return true;
		}

		public bool IsEventActive(string eventName, GameObject parentGameObject)
		{
			float l_Length = GetEventLength(eventName);
			return m_Playing.Exists(e => e.Name == eventName && (parentGameObject == null || e.Target == parentGameObject)
				&& (l_Length <= 0f || UnityEngine.Time.realtimeSinceStartup - e.Time < l_Length));
		}

		public float GetEventLength(string eventName)
		{
			float l_Length;
			return EventLengths.TryGetValue(eventName, out l_Length) ? l_Length : 0f;
		}
	}
}
