using UnityEngine;

/// <summary>
/// Etat du joueur hors niveaux: jeu complet achete, controle prefere.
/// </summary>
public class ProgressionManager : MonoBehaviour
{
	public static ProgressionManager Instance { get; private set; }

	public bool m_FullGame = false;	// jeu complet achete (PurchaseManager)
	public CameraController.EControllerType oPreferenceControlType = CameraController.EControllerType.eControllerTypeFinger;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
