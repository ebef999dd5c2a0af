// Stand-in for the Google Play billing plug-in: only the members the game's scripts call.
// It answers unpaid; only a test's own call to Pay(true) makes it answer paid.
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
  public string productId;
}

public static class GoogleIABManager
{
  public static System.Action billingSupportedEvent;
  public static System.Action<List<GooglePurchase>> queryInventorySucceededEvent;
  public static System.Action<GooglePurchase> purchaseSucceededEvent;
  public static System.Action<string, int> purchaseFailedEvent;
  public static System.Action<GooglePurchase> consumePurchaseSucceededEvent;
  public static System.Action<string> consumePurchaseFailedEvent;
}

public static class GoogleIAB
{
  static bool paid;
  static List<string> owned = new List<string>();

  // For tests only: purchases are paid from now on, or unpaid again with nothing owned.
  public static void Pay(bool answerPaid)
  {
    paid = answerPaid;
    owned.Clear();
  }

  public static void init(string publicKey)
  {
    Debug.Log("billing: init");
    GoogleIABManager.billingSupportedEvent?.Invoke();
  }

  public static void queryInventory(string[] skus)
  {
    List<GooglePurchase> purchases = new List<GooglePurchase>();
    foreach (string sku in skus)
      if (owned.Contains(sku))
        purchases.Add(new GooglePurchase { productId = sku });
    GoogleIABManager.queryInventorySucceededEvent?.Invoke(purchases);
  }

  public static void purchaseProduct(string sku)
  {
    Debug.Log("billing: purchase " + sku + (paid ? ", paid" : ", unpaid"));
    if (!paid)
    {
      GoogleIABManager.purchaseFailedEvent?.Invoke("not paid", 1);
      return;
    }
    owned.Add(sku);
    GoogleIABManager.purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
  }

  public static void consumeProduct(string sku)
  {
    if (owned.Remove(sku))
      GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
    else
      GoogleIABManager.consumePurchaseFailedEvent?.Invoke("not owned: " + sku);
  }
}
