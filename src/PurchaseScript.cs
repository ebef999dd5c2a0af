/*
 * Runs the in-app store for coins, tickets, balls, jerseys, boots and mode unlocks through the
 * GoogleIAB plugin, and gives small coin rewards for leaving the app to rate, like or download.
 * Purchase buttons go through ProductPurchase, which shows a wait box and asks the plugin to buy.
 * The plugin's events are wired only while the component is enabled, and they come back into
 * CompletePurchase. CompletePurchase turns the product id into a reward in Setting, UserPrefs or
 * StoreScript. When billing is supported, an inventory query replays owned purchases at startup.
 * Reward buttons record a product and a timestamp, and OnApplicationPause pays them out when the
 * app resumes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurchaseScript : MonoBehaviour
{
  /// <summary>
  /// Two panels swapped by ButtonCoin and ButtonFree; Start hides the child named free-coin inside
  /// buyList when no MenuScript is assigned.
  /// </summary>
  public GameObject buyList;
  public GameObject freeList;
  public UILabel title;
  public AudioClip beepSound;
  public MenuScript menuScript;
  public GoogleAnalyticsV3 googleAnalytics;
  public StoreScript storeScript;
  public string publicKey;
  /// <summary>
  /// True between DialogOpen and DialogClose.
  /// </summary>
  [HideInInspector] public bool dialogState = false;
  /// <summary>
  /// Names the reward action the player left the app for (rate, fb_like, download or download2);
  /// OnApplicationPause reads it on resume.
  /// </summary>
  [HideInInspector] public string currentProduct;

  /// <summary>
  /// Set by each reward button. actionTime first holds realtimeSinceStartup at the press, and on
  /// resume it is overwritten with the elapsed seconds.
  /// </summary>
  bool onAction;
  float actionTime;

# region Pack Strings
/// <summary>
/// The product ids sent in the inventory query; the trailing numbers are array indexes. Ids
/// starting with ticket or mp are consumed after delivery so they can be bought again. The others
/// stay owned and are granted again from every inventory query.
/// </summary>
[System.NonSerialized] public string[] IAPids =
{
  "dribbling_subscription", //0
  "practice_subscription", //1
  "ball7", //2
  "ball8", //3
  "ball9", //4
  "ball10", //5
  "ball11", //6
  "ball12", //7
  "ball13", //8
  "ball14", //9
  "ball15", //10
  "ball16", //11
  "ball17", //12
  "ball18", //13
  "ball19", //14
  "ball20", //15
  "ball21", //16
  "ball22", //17
  "ball23", //18
  "ball24", //19
  "ball25", //20
  "ball26", //21
  "jersey8", //22
  "jersey9", //23
  "jersey10", //24
  "jersey11", //25
  "jersey12", //26
  "jersey13", //27
  "jersey14", //28
  "jersey15", //29
  "jersey16", //30
  "jersey17", //31
  "jersey18", //32
  "jersey19", //33
  "crampon2", //34
  "crampon3", //35
  "crampon4", //36
  "crampon5", //37
  "crampon6", //38
  "dribbling_mode", //39
  "practice_mode", //40
  "ticket5", //41
  "ticket20", //42
  "ticket50", //43
  "ticket100", //44
  "mp100000", //45
  "mp250000", //46
  "mp500000", //47
  "mp1000000", //48
  "mp5000000", //49
  "mpcheap", //50
  "starterpack", //51
  "ticketcheap", //52
  "fakepack", //53
  "ballcheap" //54
};
#endregion
  public void RestorePurchases()
  {
    // Results arrive in queryInventorySucceededEvent.
    GoogleIAB.queryInventory(IAPids);
  }

  void OnEnable()
  {
    // These subscriptions are paired with the removals in OnDisable, so a disabled component gets
    // no billing callbacks.
    GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
    GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
    GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
    GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
    GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
    GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
  }

  void OnDisable()
  {
    GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
    GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
    GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
    GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
    GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
    GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
  }

  void billingSupportedEvent()
  {
    // IAPReady gates ProductPurchase; until it is set, every buy is rejected with a connection
    // error.
    Setting.IAPReady = true;
    RestorePurchases();
  }

  void queryInventorySucceededEvent(List<GooglePurchase> purchases)
  {
    // Each owned item is granted again with fromStart true, so no menu page changes and the
    // message box is left alone. Coin and ticket items still in the inventory were paid for but
    // not consumed, so they are credited here and then consumed.
    foreach (GooglePurchase purchase in purchases)
    {
      CompletePurchase(true, purchase.productId, true);
      if(purchase.productId.StartsWith("ticket") || purchase.productId.StartsWith("mp"))
        GoogleIAB.consumeProduct(purchase.productId);
    }
  }

  void purchaseSucceededEvent(GooglePurchase purchase)
  {
    Debug.Log("purchaseSucceededEvent: " + purchase.productId);
    // fromStart false lets CompletePurchase dismiss the wait box from ProductPurchase and navigate
    // the menu after a mode unlock.
    CompletePurchase(true, purchase.productId, false);
    // mpcheap and ticketcheap match these prefixes and are consumed; ballcheap and starterpack are
    // not.
    if(purchase.productId.StartsWith("ticket") || purchase.productId.StartsWith("mp"))
      GoogleIAB.consumeProduct(purchase.productId);
    googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").SetEventAction(purchase.productId).SetEventLabel("Success"));
  }

  void purchaseFailedEvent( string error, int response )
  {
    // Only closes the wait box; no reward is granted.
    MessageBox.Dismiss();
    Debug.Log("purchaseFailedEvent: " + error);
  }

  void consumePurchaseSucceededEvent( GooglePurchase purchase )
  {
    Debug.Log("consumePurchaseSucceededEvent: " + purchase.productId);
  }

  void consumePurchaseFailedEvent( string error )
  {
    Debug.Log("consumePurchaseFailedEvent: " + error);
  }

  void Start()
  {
    // Init must run before any buy can work; billingSupportedEvent later sets IAPReady.
    GoogleIAB.init(publicKey);
    if (menuScript == null){
        buyList.transform.Find("free-coin").gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Locks each free entry whose reward was already claimed: it relabels the entry OWNED and
  /// disables its collider so it can't be tapped. The flags come from UserPrefs, set in
  /// OnApplicationPause, and from the Setting login bonuses. Entries are found by child path, so
  /// renaming them in the scene breaks this method.
  /// </summary>
  public void ButtonFree()
  {
    title.text = Localization.Get("FREE COIN");
    buyList.SetActive(false);
    freeList.SetActive(true);
    if (UserPrefs.GetInt("game_download", 0) == 1)
    {
      freeList.transform.Find("watch/button").GetComponent<BoxCollider>().enabled = false;
      freeList.transform.Find("watch/button/Label").GetComponent<UILabel>().text = Localization.Get("OWNED");
    }
    if (UserPrefs.GetInt("game_download2", 0) == 1)
    {
      freeList.transform.Find("watch2/button").GetComponent<BoxCollider>().enabled = false;
      freeList.transform.Find("watch2/button/Label").GetComponent<UILabel>().text = Localization.Get("OWNED");
    }
    if (UserPrefs.GetInt("store_rating", 0) == 1)
    {
      freeList.transform.Find("rate-us/button").GetComponent<BoxCollider>().enabled = false;
      freeList.transform.Find("rate-us/button/Label").GetComponent<UILabel>().text = Localization.Get("OWNED");
    }
    if (UserPrefs.GetInt("fb_like", 0) == 1)
    {
      freeList.transform.Find("like-us/button").GetComponent<BoxCollider>().enabled = false;
      freeList.transform.Find("like-us/button/Label").GetComponent<UILabel>().text = Localization.Get("OWNED");
    }
    if(Setting.loginBonusFacebook == 1){
      freeList.transform.Find("login-facebook/button").GetComponent<BoxCollider>().enabled = false;
      freeList.transform.Find("login-facebook/button/Label").GetComponent<UILabel>().text = Localization.Get("OWNED");
    }
    if(Setting.loginBonusGoogle == 1){
      freeList.transform.Find("login-google/button").GetComponent<BoxCollider>().enabled = false;
      freeList.transform.Find("login-google/button/Label").GetComponent<UILabel>().text = Localization.Get("OWNED");
    }
  }

  public void ButtonCoin()
  {
    title.text = Localization.Get("BUY COIN");
    buyList.SetActive(true);
    freeList.SetActive(false);
  }

  public void DialogClose()
  {
    animation.Play("popup_close");
    dialogState = false;
    StopAllCoroutines();
  }

  public void DialogOpen()
  {
    // The dialog always opens on the paid list.
    ButtonCoin();
    dialogState = true;
    animation.Play("popup_open");
  }

  /// <summary>
  /// Each reward button plays a beep, opens an external page, then records the product and the
  /// time. The coins are only granted in OnApplicationPause when the player returns.
  /// </summary>
  public void BtnLike()
  {
    GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
    Application.OpenURL("http://m.facebook.com/examplepage");
    currentProduct = "fb_like";
    onAction = true;
    actionTime = Time.realtimeSinceStartup;
  }

  public void BtnRate()
  {
    GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
    currentProduct = "rate";
    Application.OpenURL("market://details?id=com.example.mainapp");
    onAction = true;
    actionTime = Time.realtimeSinceStartup;
  }

  /// <summary>
  /// Store pages for the two promoted games, opened by DownloadGame and DownloadGame2.
  /// </summary>
  string gameUrl = "market://details?id=com.example.othergame";
  string gameUrl2 = "market://details?id=com.example.othergame2";

  public void BtnFacebookLogin()
  {
    // Without a menu, the login buttons do nothing.
    if(menuScript != null)
      menuScript.BtnFBLogin();
  }

  public void BtnGoogleLogin()
  {
    if (menuScript != null)
      menuScript.btnGoogleLogin();
  }

  public void DownloadGame()
  {
    GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
    Application.OpenURL(gameUrl);
    currentProduct = "download";
    onAction = true;
    actionTime = Time.realtimeSinceStartup;
  }

  public void DownloadGame2()
  {
    GameObject.Find("SoundManager").GetComponent<SoundManager>().PlayOneShot(beepSound);
    Application.OpenURL(gameUrl2);
    currentProduct = "download2";
    onAction = true;
    actionTime = Time.realtimeSinceStartup;
  }

  public void BuyPack(GameObject go)
  {
    // The product id is the button's GameObject name in lower case, so button names must match
    // IAPids; for example, a button named Mp250000 buys mp250000.
    string pack = go.name.ToLower();
    ProductPurchase(pack);
    googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").SetEventAction("Buy Pack").SetEventLabel("Try " + pack));
  }

  public void BuyTicket(GameObject go)
  {
    string ticket = go.name.ToLower();
    ProductPurchase(ticket);
    googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").SetEventAction("Buy Ticket").SetEventLabel("Try " + ticket));
  }

  public void BtnBall(int no)
  {
    // Builds the id from the item number, for example 7 gives ball7; CompletePurchase later parses
    // the number back out.
    ProductPurchase("ball" + no);

  }

  public void BtnJersey(int no)
  {
    ProductPurchase("jersey" + no);
  }

  public void BtnCrampon(int no)
  {
    ProductPurchase("crampon"+no);
  }

  /// <summary>
  /// Refuses with a warning until billingSupportedEvent has set IAPReady. Otherwise a wait box
  /// stays up until purchaseSucceededEvent or purchaseFailedEvent dismisses it.
  /// </summary>
  void ProductPurchase(string productID)
  {
    if (!Setting.IAPReady)
    {
      MessageBox.Show(Localization.Get("MPConnError"), MessageBoxType.OnlyOk, AlertType.Warning);
      return;
    }
    MessageBox.Show(Localization.Get("pleasewait"), MessageBoxType.Wait, AlertType.Warning);
    GoogleIAB.purchaseProduct(productID);
  }

  public void BtnStarterPack()
  {
    ProductPurchase("starterpack");
  }

  public void BtnCoinPack()
  {
    ProductPurchase("mpcheap");
  }

  public void BtnTicketPack()
  {
    ProductPurchase("ticketcheap");
  }

  public void BtnCheapBall()
  {
    ProductPurchase("ballcheap");
  }

  /// <summary>
  /// Maps a product id to its reward. Item ids carry the item number after the prefix, and an
  /// optional uk infix is skipped with a longer Substring. Mode, coin and ticket ids are matched
  /// exactly, in both plain and fsuk-prefixed forms. fromStart is true for inventory replays: it
  /// suppresses menu navigation and the dismissal, and is passed on to StoreScript. Unknown ids, or
  /// didSucceed false, grant nothing.
  /// </summary>
  public void CompletePurchase(bool didSucceed, string productID, bool fromStart)
  {
    if (didSucceed)
    {
      if (productID.StartsWith("crampon"))
      {
        // The outer crampon test also catches cramponuk, so the longer prefix is checked first:
        // crampon5 skips 7 characters and gives 5, cramponuk5 skips 9 and gives 5. int.Parse
        // throws if the remainder is not a number.
        int no = 0;
        if (productID.StartsWith("cramponuk"))
          no = int.Parse(productID.Substring(9));
        else
          no = int.Parse(productID.Substring(7));
        storeScript.CramponBuy(no, fromStart);
      }
      else if (productID.StartsWith("ball"))
      {
        // Tested before the number parse because these ids have no number. It unlocks ball 26 in
        // UserPrefs and Setting.storeBall and equips it.
        if (productID == "ballcheap" || productID == "ballukcheap")
        {
          UserPrefs.SetInt("Ball" + 26 + "_Open", 1);
          Setting.storeBall[26].opened = 1;
          Setting.currentBall = 26;
        }
        else
        {
          int no = 0;
          // ball12 and balluk12 both give 12.
          if (productID.StartsWith("balluk"))
            no = int.Parse(productID.Substring(6));
          else
            no = int.Parse(productID.Substring(4));
          storeScript.BallBuy(no, fromStart);
        }
      }
      else if (productID.StartsWith("jersey"))
      {
        int no = 0;
        // jersey9 and jerseyuk9 both give 9.
        if (productID.StartsWith("jerseyuk"))
          no = int.Parse(productID.Substring(8));
        else
          no = int.Parse(productID.Substring(6));
        storeScript.JerseyBuy(no, fromStart);
      }
      else if (productID == "practiceukMode" || productID == "practice_mode" || productID == "practice_subscription")
      {
        // Mode unlocks also turn off ads; after a live buy the menu goes back and opens the game
        // modes page.
        UserPrefs.SetInt("practice_mode", 1);
        UserPrefs.SetInt("no_ads", 1);
        if(menuScript != null && !fromStart){
          menuScript.BtnBack();
          menuScript.ChangePage(MenuPages.GameModes);
        }
      }
      else if (productID == "dribblingukMode" || productID == "dribbling_mode" || productID == "dribbling_subscription")
      {
        UserPrefs.SetInt("dribbling_mode", 1);
        UserPrefs.SetInt("no_ads", 1);
        if(menuScript != null && !fromStart){
          menuScript.BtnBack();
          menuScript.ChangePage(MenuPages.GameModes);
        }
      }
      else if (productID.StartsWith("fsukmp") || productID.StartsWith("mp"))
      {
        // Coin packs add to Setting.lastCoins, and every pack except the 100000 one also turns off
        // ads. mpcheap gives 250000 and ends the running sale offer.
        if (productID == "fsukmp100000" || productID == "mp100000")
          Setting.lastCoins += 100000;
        if (productID == "fsukmp250000" || productID == "mp250000")
        {
          Setting.lastCoins += 250000;
          UserPrefs.SetInt("no_ads", 1);
        }
        if (productID == "fsukmp500000" || productID == "mp500000")
        {
          Setting.lastCoins += 500000;
          UserPrefs.SetInt("no_ads", 1);
        }
        if (productID == "fsukmp1000000" || productID == "mp1000000")
        {
          Setting.lastCoins += 1000000;
          UserPrefs.SetInt("no_ads", 1);
        }
        if (productID == "fsukmp5000000" || productID == "mp5000000")
        {
          Setting.lastCoins += 5000000;
          UserPrefs.SetInt("no_ads", 1);
        }
        if (productID == "mpcheap" || productID == "fsukmpcheap")
        {
          Setting.lastCoins += 250000;
          UserPrefs.SetInt("no_ads", 1);
          EndSalePackage();
        }
        // Redraws the coin display.
        if(menuScript != null){
          menuScript.RefreshUserInfo(false);
        }
      }
      else if (productID.StartsWith("fsukticket") || productID.StartsWith("ticket"))
      {
        // Ticket packs add to Setting.playerTicket; only ticketcheap turns off ads and ends the
        // sale.
        if (productID == "fsukticket5" || productID == "ticket5")
          Setting.playerTicket += 5;
        if (productID == "fsukticket20" || productID == "ticket20")
          Setting.playerTicket += 20;
        if (productID == "fsukticket50" || productID == "ticket50")
          Setting.playerTicket += 50;
        if (productID == "fsukticket100" || productID == "ticket100")
          Setting.playerTicket += 100;
        if (productID == "ticketcheap" || productID == "fsukticketcheap")
        {
          Setting.playerTicket += 20;
          UserPrefs.SetInt("no_ads", 1);
          EndSalePackage();
        }
        if(menuScript != null){
          menuScript.RefreshUserInfo(false);
        }
      }
      else if (productID == "starterpack" || productID == "fsukstarterpack")
      {
        // The starter pack gives no ads, 10 tickets, 100000 coins and ball 11. Ball 11 is granted
        // with fromStart true even on a live buy.
        UserPrefs.SetInt("no_ads", 1);
        Setting.playerTicket += 10;
        Setting.lastCoins += 100000;
        storeScript.BallBuy(11, true);
        EndSalePackage();
        if(menuScript != null){
          menuScript.RefreshUserInfo(false);
        }
      }
    }

    // The wait box exists only for live buys, so inventory replays leave message boxes alone.
    if(!fromStart)
      MessageBox.Dismiss();
  }


  /// <summary>
  /// Closes the sale window and clears the active sale and its end time. Both scene objects are
  /// looked up by name and must exist.
  /// </summary>
  private void EndSalePackage()
  {
    GameObject.Find("SalesWindow").GetComponent<SalesWindow>().BtnCloseTicket();
    Setting.currentSalePackage = SalePackage.None;
    Setting.salePackageEndTime = 0;
    GameObject.Find("ButtonSale").GetComponent<Sales>().SetPackage(SalePackage.None);
    if(menuScript != null){
      menuScript.RefreshUserInfo(false);
    }
  }

  public void BuyPracticeMode()
  {
    // The mode buttons buy the subscription ids, and CompletePurchase accepts these alongside the
    // one-time mode ids.
    googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").SetEventAction("practice_mode").SetEventLabel("Try"));
    ProductPurchase("practice_subscription");
  }

  public void BuyDribblingMode()
  {
    googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").SetEventAction("dribbling_mode").SetEventLabel("Try"));
    ProductPurchase("dribbling_subscription");
  }
  /// <summary>
  /// Grants a free reward when the app resumes after a reward action, but only if more than 10
  /// seconds have passed since the press. For example, pressed at 100.0 and resumed at 112.5 gives
  /// 12.5 and pays; resumed at 105 gives 5 and drops the action, because onAction is cleared either
  /// way.
  /// </summary>
  public void OnApplicationPause(bool paused)
  {
    if(!paused && onAction)
    {
      actionTime = Time.realtimeSinceStartup - actionTime;
      onAction = false;
      if(actionTime > 10.0){
        switch(currentProduct)
        {
          case "rate":
            // Rating pays only once; a repeat returns before the refresh and the panel rebuild.
            if(UserPrefs.GetInt("store_rating", 0) == 1)
              return;
            UserPrefs.SetInt("store_rating", 1);
            UserPrefs.SetInt("Rated", 1);
            Setting.lastCoins += 5000;
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").SetEventAction("Rate Button").SetEventLabel("Success"));
            if(menuScript != null)
              menuScript.menuFooter.HideRateGift();
            break;
          case "download":
            UserPrefs.SetInt("game_download", 1);
            Setting.lastCoins += 5000;
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").SetEventAction("Game Download").SetEventLabel("Success"));
            break;
          case "download2":
            UserPrefs.SetInt("game_download2", 1);
            Setting.lastCoins += 5000;
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").SetEventAction("Game Download 2").SetEventLabel("Success"));
            break;
          case "fb_like":
            UserPrefs.SetInt("fb_like", 1);
            Setting.lastCoins += 5000;
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").SetEventAction("Facebook Like").SetEventLabel("Success"));
            break;
        }
        if(menuScript != null)
          menuScript.RefreshUserInfo(false);
        // Rebuilds the free panel so the claimed entry shows OWNED.
        ButtonFree();
      }
    }
  }
}
