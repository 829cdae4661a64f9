// Stand-in for the Google in-app billing plug-in: a purchase always answers unpaid; only a test's own call raises a success.
using System;
using System.Collections.Generic;

// Le produit n'est pas lu
public class GooglePurchase
{
	public GooglePurchase(string i_ProductId) { }
}

public static class GoogleIABManager
{
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	// Pour les tests seulement : le stand-in n'achete jamais de lui-meme
	public static void RaisePurchaseSucceeded(GooglePurchase i_Purchase)
	{
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(i_Purchase);
	}

	internal static void RaisePurchaseFailed(string i_Error)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(i_Error);
	}
}

public static class GoogleIAB
{
	public static List<string> Requests = new List<string>();

	public static void purchaseProduct(string sku)
	{
		Requests.Add(sku);
		Console.WriteLine("[Billing] purchase " + sku);
		GoogleIABManager.RaisePurchaseFailed("unpaid: " + sku);
	}
}
