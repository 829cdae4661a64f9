using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Fabric;

/// <summary>
/// Facade audio du jeu: poste chaque SoundEvent par son nom a Fabric, avec delai, volumes et
/// sourdine appliques.
/// </summary>
public class FabricManagerExt : MonoBehaviour
{
	public enum SoundEvent
	{
		None = 0,

		// Musiques (volume musique)
		MusicUI,
		MusicIntro,
		MusicIntroTR,
		MusicWait,
		MusicWaitTR,
		MusicGame,
		MusicGameTR,
		StngWin,
		StngWinTR,

		// Interface (volume effets, jamais en sourdine)
		BtnClic,
		BtnBack,
		VicScrIn_1,
		Unlock,
		Achievement,
		IdolLocked,
		UIVortex,

		// Jeu (volume effets, coupes par MuteGameSfx)
		Flip,
		Zoom,
		HeartBeat,
		DoorOpen,
		GearDoorOpen,
		Fire,
		FireStart,
		BladeMove,
		BoulderSmash,
		SnowballSmash,
		LogWheelMove,
		RaiderAttack,
		DigDie,
		DigHitHeavy,
		DigHitMed,
		DigHitLight,
		DigIn,
		DigOut,
	}

	public static FabricManagerExt Instance { get; private set; }

	private float m_MusicVolume = 1f;
	private float m_SfxVolume = 1f;
	private bool m_GameSfxMuted;
	private Dictionary<SoundEvent, float> m_EventVolumes = new Dictionary<SoundEvent, float>();	// ChangeVolume_2D
	private Dictionary<SoundEvent, float> m_PostedVolumes = new Dictionary<SoundEvent, float>();	// dernier SetVolume poste

	private AudioListener m_DefaultListener;
	private AudioListener m_AudioListener;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);

		m_DefaultListener = GetComponent<AudioListener>();
		m_AudioListener = m_DefaultListener;
	}

	void Update()
	{
		// L'ecouteur du niveau detruit, le notre reprend
		if (m_AudioListener == null && m_DefaultListener != null)
		{
			m_DefaultListener.enabled = true;
			m_AudioListener = m_DefaultListener;
		}
	}

	#region PLAY / STOP

	public void PlaySFX_2D(SoundEvent i_Event, float i_Delay = 0f)
	{
		PlaySFX_3D(i_Event, gameObject, i_Delay);
	}

	public void StopSFX_2D(SoundEvent i_Event)
	{
		StopSFX_3D(i_Event, gameObject);
	}

	public void PlaySFX_3D(SoundEvent i_Event, GameObject i_Object, float i_Delay = 0f)
	{
		if (i_Delay > 0f)
			StartCoroutine(PostLater(i_Event, i_Object, i_Delay));
		else
			Post(i_Event, i_Object);
	}

	public void StopSFX_3D(SoundEvent i_Event, GameObject i_Object)
	{
		if (i_Event != SoundEvent.None && EventManager.Instance != null)
			EventManager.Instance.PostEvent(i_Event.ToString(), EventAction.StopSound, null, i_Object);
	}

	/// <summary>
	/// Arrete les autres musiques; i_Restart faux laisse continuer la meme musique deja jouee.
	/// </summary>
	public void PlayMusic(SoundEvent i_Event, bool i_Restart = true)
	{
		for (SoundEvent l_Music = SoundEvent.MusicUI; l_Music <= SoundEvent.StngWinTR; l_Music++)
		{
			if (l_Music != i_Event && FindIfAtPlay(l_Music))
				StopSFX_2D(l_Music);
		}

		if (i_Restart || !FindIfAtPlay(i_Event))
			Post(i_Event, gameObject);
	}

	IEnumerator PostLater(SoundEvent i_Event, GameObject i_Object, float i_Delay)
	{
		yield return new WaitForSeconds(i_Delay);

		// L'objet a pu etre detruit entre-temps
		if (i_Object != null)
			Post(i_Event, i_Object);
	}

	void Post(SoundEvent i_Event, GameObject i_Object)
	{
		if (i_Event == SoundEvent.None || EventManager.Instance == null)
			return;

		ApplyVolume(i_Event);
		EventManager.Instance.PostEvent(i_Event.ToString(), EventAction.PlaySound, null, i_Object);
	}

	#endregion

	#region VOLUMES

	public void ChangeVolume_2D(SoundEvent i_Event, float i_Volume)
	{
		m_EventVolumes[i_Event] = i_Volume;
		ApplyVolume(i_Event);
	}

	public void AjustMusicVolume(float i_Volume)
	{
		m_MusicVolume = i_Volume;
		ApplyVolumes();
	}

	public void AjustSfxVolume(float i_Volume)
	{
		m_SfxVolume = i_Volume;
		ApplyVolumes();
	}

	public void MuteGameSfx(bool i_Mute)
	{
		m_GameSfxMuted = i_Mute;
		ApplyVolumes();
	}

	float Volume(SoundEvent i_Event)
	{
		if (i_Event <= SoundEvent.StngWinTR)
			return m_MusicVolume;

		if (m_GameSfxMuted && i_Event >= SoundEvent.Flip)
			return 0f;

		float l_Volume;
		return m_EventVolumes.TryGetValue(i_Event, out l_Volume) ? l_Volume * m_SfxVolume : m_SfxVolume;
	}

	/// <summary>
	/// Poste le volume seulement s'il change (1 tant que rien n'est pose).
	/// </summary>
	void ApplyVolume(SoundEvent i_Event)
	{
		float l_Volume = Volume(i_Event);
		float l_Posted;
		if (!m_PostedVolumes.TryGetValue(i_Event, out l_Posted))
			l_Posted = 1f;

		if (l_Posted != l_Volume)
		{
			m_PostedVolumes[i_Event] = l_Volume;
			EventManager.Instance.PostEvent(i_Event.ToString(), EventAction.SetVolume, l_Volume, null);
		}
	}

	// Les evenements qui jouent prennent le nouveau volume, les autres au prochain Post
	void ApplyVolumes()
	{
		foreach (SoundEvent l_Event in Enum.GetValues(typeof(SoundEvent)))
		{
			if (FindIfAtPlay(l_Event))
				ApplyVolume(l_Event);
		}
	}

	#endregion

	#region QUERIES

	public bool FindIfAtPlay(SoundEvent i_Event)
	{
		return EventManager.Instance != null && EventManager.Instance.IsEventActive(i_Event.ToString(), null);
	}

	/// <summary>
	/// Duree du son derriere l'evenement, en secondes (0 si inconnue).
	/// </summary>
	public float FindPlayingTime(SoundEvent i_Event)
	{
		return EventManager.Instance != null ? EventManager.Instance.GetEventLength(i_Event.ToString()) : 0f;
	}

	#endregion

	public void SwitchAudioListener(AudioListener i_Listener)
	{
		if (m_AudioListener != null && m_AudioListener != i_Listener)
			m_AudioListener.enabled = false;

		m_AudioListener = i_Listener;
	}
}
