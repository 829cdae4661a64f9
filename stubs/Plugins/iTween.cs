// Stand-in for the iTween plug-in: MoveTo/RotateTo/FadeTo run over "time" seconds on the frame loop, then send "oncomplete".
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInOutSine }

	enum Kind { Move, Rotate, Fade }

	static List<iTween> s_Tweens = new List<iTween>();

	Kind m_Kind;
	Hashtable m_Args;
	float m_Time;
	float m_Elapsed;
	bool m_Started;
	bool m_Paused;
	bool m_Done;
	Vector3 m_From, m_To;
	float m_AlphaFrom, m_AlphaTo;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }

	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, Kind.Fade, args); }

	// Les appelants reutilisent leur Hashtable : on en garde une copie
	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		// No conflict check is made, so a second MoveTo runs beside the first. iTween instead
		// stops the older tween of the same kind on that object.
		iTween l_Tween = target.AddComponent<iTween>();
		l_Tween.m_Kind = kind;
		l_Tween.m_Args = new Hashtable(args);
		// A missing "time" converts to 0, so the tween ends on its first Update. iTween defaults
		// to one second.
		l_Tween.m_Time = Convert.ToSingle(args["time"]);
		s_Tweens.Add(l_Tween);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween l_Tween in target.GetComponents<iTween>())
			l_Tween.Dispose();
	}

	public static void Pause() { foreach (iTween l_Tween in s_Tweens) l_Tween.m_Paused = true; }

	public static void Resume() { foreach (iTween l_Tween in s_Tweens) l_Tween.m_Paused = false; }

	void Dispose()
	{
		m_Done = true;
		s_Tweens.Remove(this);
		Destroy(this);
	}

	void OnDestroy() { s_Tweens.Remove(this); }

	// Valeurs de depart prises au premier pas, comme iTween au lancement
	void Begin()
	{
		m_Started = true;
		if (m_Kind == Kind.Move)
		{
			m_From = transform.position;
			m_To = (Vector3)m_Args["position"];
		}
		else if (m_Kind == Kind.Rotate)
		{
			// les appelants ne tournent qu'autour de z
			m_From = transform.eulerAngles;
			m_To = new Vector3(m_From.x, m_From.y, Convert.ToSingle(m_Args["z"]));
		}
		else
		{
			Renderer l_Renderer = GetComponentInChildren<Renderer>();
			m_AlphaFrom = l_Renderer != null ? l_Renderer.material.color.a : 1f;
			m_AlphaTo = Convert.ToSingle(m_Args["alpha"]);
		}
	}

	void Update()
	{
		if (m_Done || m_Paused) return;
		if (!m_Started) Begin();
		m_Elapsed += Time.deltaTime;
		float l_T = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
		Apply(Ease(l_T));
		if (l_T < 1f) return;

		Dispose();
		if (!m_Args.ContainsKey("oncomplete")) return;
		GameObject l_Target = m_Args.ContainsKey("oncompletetarget") ? (GameObject)m_Args["oncompletetarget"] : gameObject;
		if (l_Target == null) return;
		l_Target.SendMessage((string)m_Args["oncomplete"], SendMessageOptions.DontRequireReceiver);
	}

	float Ease(float t)
	{
		// Any easetype value gives sine in-out, and no key gives linear. iTween uses the named
		// ease and defaults to easeOutExpo.
		if (m_Args.ContainsKey("easetype"))
			return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
		return t;
	}

	void Apply(float t)
	{
		if (m_Kind == Kind.Move)
			transform.position = m_From + (m_To - m_From) * t;
		else if (m_Kind == Kind.Rotate)
			transform.eulerAngles = new Vector3(Mathf.LerpAngle(m_From.x, m_To.x, t), Mathf.LerpAngle(m_From.y, m_To.y, t), Mathf.LerpAngle(m_From.z, m_To.z, t));
		else
			foreach (Renderer l_Renderer in GetComponentsInChildren<Renderer>())
			{
				Color l_Color = l_Renderer.material.color;
				l_Color.a = m_AlphaFrom + (m_AlphaTo - m_AlphaFrom) * t;
				l_Renderer.material.color = l_Color;
			}
	}
}
