// Stand-in for the Messenger plug-in (event messenger): listeners by event name; Broadcast with no listener does nothing.
using System;
using System.Collections.Generic;

public delegate void Callback();

public static class Messenger
{
	static Dictionary<string, Delegate> s_Listeners = new Dictionary<string, Delegate>();

	public static void AddListener(string eventType, Callback handler)
	{
		Delegate l_Current;
		s_Listeners.TryGetValue(eventType, out l_Current);
		s_Listeners[eventType] = Delegate.Combine(l_Current, handler);
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		Delegate l_Current;
		if (!s_Listeners.TryGetValue(eventType, out l_Current)) return;
		l_Current = Delegate.Remove(l_Current, handler);
		if (l_Current == null) s_Listeners.Remove(eventType);
		else s_Listeners[eventType] = l_Current;
	}

	public static void Broadcast(string eventType)
	{
		Delegate l_Current;
		if (s_Listeners.TryGetValue(eventType, out l_Current))
			((Callback)l_Current)();
	}
}
