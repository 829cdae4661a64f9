using UnityEngine;

/// <summary>
/// Achat du jeu complet par Google Play; seul un achat reussi debloque le jeu complet.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
	public static PurchaseManager Instance { get; private set; }

	public bool GotInternet = true;			// faux: le bouton d'achat est cache
	public bool m_UseGaldavoBundle = false;	// produit du bundle ou produit du client

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);

		GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
	}

	void OnDestroy()
	{
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
	}

	public void PurchaseProduct(string i_ProductID)
	{
		GoogleIAB.purchaseProduct(i_ProductID);
	}

	void PurchaseSucceeded(GooglePurchase i_Purchase)
	{
		ProgressionManager.Instance.m_FullGame = true;
		ProfileManager.Instance.SaveGame();
	}

	void PurchaseFailed(string i_Error)
	{
		Debug.Log("Purchase failed: " + i_Error);
	}
}
