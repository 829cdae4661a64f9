using UnityEngine;

/// <summary>
/// Base des ecrans : cycle de vie virtuel, affichage/masquage et son des boutons.
/// </summary>
public class AbstractScreen : MonoBehaviour
{
	/// <summary>
	/// Camera qui dessine l'ecran.
	/// </summary>
	public Camera mCamera;
	/// <summary>
	/// Racine du contenu affiche (les layers du HUD passent par elle).
	/// </summary>
	public Transform mContent;

	/// <summary>
	/// Le gestionnaire audio du boot, lu a chaque appel : un ecran peut s'eveiller avant lui.
	/// </summary>
	protected FabricManagerExt m_AudioManager
	{
		get { return FabricManagerExt.Instance; }
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	/// <summary>
	/// Appele quand l'ecran devient accessible (apres son affichage).
	/// </summary>
	protected virtual void UnlockScreen()
	{
	}

	/// <summary>
	/// Active l'ecran ; les ecrans derives remplissent leurs textes apres cet appel.
	/// </summary>
	public virtual void ShowScreen()
	{
		gameObject.SetActive(true);
		UnlockScreen();
	}

	public virtual void HideScreen()
	{
		gameObject.SetActive(false);
	}

	protected void PlayButtonSfx()
	{
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic, 0f);
	}
}
