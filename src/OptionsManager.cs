using UnityEngine;

/// <summary>
/// Reglages du joueur; ProfileManager les charge et les sauve.
/// </summary>
public class OptionsManager : MonoBehaviour
{
	public static OptionsManager Instance { get; private set; }

	public float mVolume = 1f;					// musique 0..1
	public float mSoundFX = 1f;					// effets 0..1
	public float mRotationSensibility = 0.5f;	// comme mTouchSensibility de CameraController
	public float mZoomLevel = 5f;				// cible du zoom au depart (entre 4.5 et 11)
	public float mCameraControllerSetting = 1f;	// controle au doigt

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
