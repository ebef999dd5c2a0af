/*
 * Drives the example scene through Scene.Run, one command per frame, and checks what the game
 * scripts leave in objects, labels, saved prefs, Setting fields and captured console lines. Since
 * that state is static or on disk, the constructor resets it before rebuilding the scene, and the
 * assembly attribute stops tests from running in parallel over it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the scene that the example builds, one typed line a frame.
public class GameTests
{
  /// <summary>
  /// xUnit makes a new instance per test, so each test gets a fresh writer.
  /// </summary>
  StringWriter output = new StringWriter();

  public GameTests()
  {
    File.Delete("PlayerPrefs.txt");
    Setting.lastCoins = 0;
    Setting.playerTicket = 0;
    Setting.loginBonusFacebook = 0;
    Setting.loginBonusGoogle = 0;
    Setting.currentBall = 0;
    foreach (StoreItem ball in Setting.storeBall)
      ball.opened = 0;
    GoogleIAB.Pay(false);
    // Redirected before Build so lines printed during Awake and Start land in output.
    Console.SetOut(output);
    Scene.Build();
  }

  static void Run(params string[] lines)
  {
    foreach (string line in lines)
      Scene.Run(line);
  }

  /// <summary>
  /// Splits at the first slash: the head is found among active objects, the rest walked child by
  /// child, inactive ones too, e.g. PurchaseDialog/FreeList/watch reaches the hidden FreeList. A
  /// missing part throws NullReferenceException.
  /// </summary>
  static GameObject Find(string path)
  {
    string[] names = path.Split('/', 2);
    Transform root = GameObject.Find(names[0]).transform;
    return (names.Length == 1 ? root : root.Find(names[1])).gameObject;
  }

  static string Text(string path)
  {
    return Find(path).GetComponent<UILabel>().text;
  }

  /// <summary>
  /// Moves realtimeSinceStartup on without sleeping, then sends resume as one frame; Time.skipped
  /// adds up across tests in a run.
  /// </summary>
  static void ReturnAfter(float seconds)
  {
    Time.skipped += seconds;
    Run("resume");
  }

  [Fact]
  public void CoinDialogSwitchesLists()
  {
    Run("PurchaseDialog DialogOpen", "PurchaseDialog ButtonFree");
    Assert.Equal("FREE COIN", Text("PurchaseDialog/Title"));
    Assert.True(Find("PurchaseDialog/FreeList").activeSelf);
    Assert.False(Find("PurchaseDialog/BuyList").activeSelf);
    Run("PurchaseDialog ButtonCoin", "PurchaseDialog DialogClose");
    Assert.Equal("BUY COIN", Text("PurchaseDialog/Title"));
    // Animation.Play prints the object's name and clip, here the dialog's closing clip.
    Assert.Contains("PurchaseDialog popup_close", output.ToString());
  }

  [Fact]
  public void StartHidesFreeCoinWithoutMenu()
  {
    Assert.True(Find("PurchaseDialog/BuyList/free-coin").activeSelf);
    // With menuScript cleared, only the dialog's Start runs again, and the test expects free-coin
    // hidden.
    Find("PurchaseDialog").GetComponent<PurchaseScript>().menuScript = null;
    Run("PurchaseDialog Start");
    Assert.False(Find("PurchaseDialog/BuyList/free-coin").activeSelf);
  }

  [Theory]
  [InlineData("game_download", "watch")]
  [InlineData("game_download2", "watch2")]
  [InlineData("store_rating", "rate-us")]
  [InlineData("fb_like", "like-us")]
  [InlineData("facebook", "login-facebook")]
  [InlineData("google", "login-google")]
  public void FreeListMarksTakenRewardsOwned(string reward, string item)
  {
    UserPrefs.SetInt(reward, 1);
    // Login rewards are flagged in Setting rather than prefs, so both flags are set to match the
    // row, e.g. facebook sets only loginBonusFacebook.
    Setting.loginBonusFacebook = reward == "facebook" ? 1 : 0;
    Setting.loginBonusGoogle = reward == "google" ? 1 : 0;
    Run("PurchaseDialog ButtonFree");
    foreach (string other in new string[] { "watch", "watch2", "rate-us", "like-us", "login-facebook", "login-google" })
    {
      Assert.Equal(other == item ? "OWNED" : "GET", Text("PurchaseDialog/FreeList/" + other + "/button/Label"));
      // An owned reward's button shows OWNED and has its collider disabled; all others stay GET
      // and enabled.
      Assert.Equal(other != item, Find("PurchaseDialog/FreeList/" + other + "/button").GetComponent<BoxCollider>().enabled);
    }
  }

  [Theory]
  [InlineData("BtnRate", "store_rating", "market://details?id=com.example.mainapp")]
  [InlineData("BtnLike", "fb_like", "http://m.facebook.com/examplepage")]
  [InlineData("DownloadGame", "game_download", "market://details?id=com.example.othergame")]
  [InlineData("DownloadGame2", "game_download2", "market://details?id=com.example.othergame2")]
  public void FreeRewardIsGrantedOnReturnAfterTenSeconds(string button, string reward, string url)
  {
    Run("PurchaseDialog " + button);
    Assert.Contains("sound: beep\nopen URL: " + url + "\n", output.ToString());
    // 11 s clears the ten-second wait; afterwards only rating hides the footer's rate gift.
    ReturnAfter(11);
    Assert.Equal(5000, Setting.lastCoins);
    Assert.Equal(1, UserPrefs.GetInt(reward, 0));
    Assert.Equal(button != "BtnRate", Find("Menu/Footer/RateGift").activeSelf);
  }

  [Fact]
  public void FreeRewardNeedsTenSecondsAndRatingPaysOnce()
  {
    Run("PurchaseDialog BtnRate");
    // The test expects no pay for a 5 s return, nor for a later return without a new press; two
    // more rated rounds then pay 5000 once, not 10000.
    ReturnAfter(5);
    ReturnAfter(11);
    Assert.Equal(0, Setting.lastCoins);
    Run("PurchaseDialog BtnRate");
    ReturnAfter(11);
    Run("PurchaseDialog BtnRate");
    ReturnAfter(11);
    Assert.Equal(5000, Setting.lastCoins);
  }

  [Theory]
  [InlineData("BtnFacebookLogin")]
  [InlineData("BtnGoogleLogin")]
  public void SignInGivesLoginBonusOnce(string button)
  {
    // Pressing twice still yields one 5000 bonus and one flag, shown in the menu's coin label.
    Run("PurchaseDialog " + button, "PurchaseDialog " + button);
    Assert.Equal(5000, Setting.lastCoins);
    Assert.Equal(1, Setting.loginBonusFacebook + Setting.loginBonusGoogle);
    Assert.Equal("5000", Text("Menu/Coins"));
  }

  [Fact]
  public void BuyingNeedsAReadyStore()
  {
    Setting.IAPReady = false;
    // With IAPReady false the purchase is refused with a visible message box.
    Run("PurchaseDialog BtnBall 7");
    Assert.Equal("Cannot reach the store. Please try again later.", Text("MessageBox/Box/Text"));
    Assert.True(Find("MessageBox/Box").activeSelf);
  }

  [Fact]
  public void UnpaidPurchaseDismissesTheWaitBox()
  {
    // Unpaid: the wait text stays in the label but the box is closed and nothing is saved.
    Run("PurchaseDialog BtnBall 7");
    Assert.Equal("Please wait...", Text("MessageBox/Box/Text"));
    Assert.False(Find("MessageBox/Box").activeSelf);
    Assert.Equal(0, UserPrefs.GetInt("Ball7_Open", 0));
  }

  [Fact]
  public void PaidPurchaseIsGrantedLoggedAndConsumed()
  {
    GoogleIAB.Pay(true);
    // A ball purchase then a ticket purchase: the ball is opened and selected, five tickets
    // granted, an analytics line logged and the ticket consumed.
    Run("PurchaseDialog BtnBall 7", "PurchaseDialog BuyTicket ticket5");
    Assert.Equal(1, Setting.storeBall[7].opened);
    Assert.Equal(7, Setting.currentBall);
    Assert.Equal(5, Setting.playerTicket);
    Assert.Contains("analytics: Purchase / ball7 / Success", output.ToString());
    Assert.Contains("consumePurchaseSucceededEvent: ticket5", output.ToString());
  }

  /// <summary>
  /// Rows map a product to a pref key, its value and amounts, e.g. ballcheap opens Ball26 and
  /// ticket20 leaves no_ads at 0.
  /// </summary>
  [Theory]
  [InlineData("crampon3", "Crampon3_Open", 1, 0, 0)]
  [InlineData("ball9", "Ball9_Open", 1, 0, 0)]
  [InlineData("ballcheap", "Ball26_Open", 1, 0, 0)]
  [InlineData("jersey8", "Jersey8_Open", 1, 0, 0)]
  [InlineData("mp250000", "no_ads", 1, 250000, 0)]
  [InlineData("ticket20", "no_ads", 0, 0, 20)]
  [InlineData("starterpack", "Ball11_Open", 1, 100000, 10)]
  public void PurchaseGrantsItsProduct(string product, string key, int value, int coins, int tickets)
  {
    GoogleIAB.Pay(true);
    Run("PurchaseDialog BuyPack " + product);
    Assert.Equal(value, UserPrefs.GetInt(key, 0));
    Assert.Equal(coins, Setting.lastCoins);
    Assert.Equal(tickets, Setting.playerTicket);
    Assert.Equal(tickets.ToString(), Text("Menu/Tickets"));
  }

  [Theory]
  [InlineData("BuyPracticeMode", "practice_mode")]
  [InlineData("BuyDribblingMode", "dribbling_mode")]
  public void BuyingAModeUnlocksItAndShowsGameModes(string button, string mode)
  {
    GoogleIAB.Pay(true);
    Run("PurchaseDialog " + button);
    Assert.Equal(1, UserPrefs.GetInt(mode, 0));
    Assert.True(Find("Menu/GameModes").activeSelf);
    Assert.False(Find("Menu/Main").activeSelf);
  }

  [Theory]
  [InlineData("BtnCoinPack")]
  [InlineData("BtnTicketPack")]
  public void SalePackEndsTheSale(string button)
  {
    GoogleIAB.Pay(true);
    Run("PurchaseDialog " + button);
    Assert.Contains("SalesWindow popup_close", output.ToString());
    Assert.False(Find("ButtonSale/Package").activeSelf);
  }

  [Fact]
  public void StartRestoresOwnedProducts()
  {
    GoogleIAB.Pay(true);
    // The test relies on ball7 staying owned in the billing stub while prefs and Setting are
    // wiped; the rebuild's Start must restore it as opened and saved, unselected.
    Run("PurchaseDialog BtnBall 7");
    File.Delete("PlayerPrefs.txt");
    Setting.storeBall[7].opened = 0;
    Setting.currentBall = 0;
    Setting.IAPReady = false;
    Scene.Build();
    Assert.True(Setting.IAPReady);
    Assert.Equal(0, Setting.currentBall);
    Assert.Equal(1, Setting.storeBall[7].opened);
    Assert.Equal(1, UserPrefs.GetInt("Ball7_Open", 0));
  }

  [Fact]
  public void RankUpShowsTheRankThenHides()
  {
    // 3 and Captain become AnimStart's arguments, converted to its parameter types.
    Run("RankUp AnimStart 3 Captain");
    Assert.Equal("rank_3", Find("RankUp/Rank").GetComponent<UISprite>().spriteName);
    Assert.Equal("Captain", Text("RankUp/RankLabel"));
    Assert.True(Find("RankUp/Flare").activeSelf);
    Assert.Contains("sound: tada", output.ToString());
    Run("RankUp AnimEnd");
    Assert.False(Find("RankUp/Flare").activeSelf);
  }

  static void SaveReplays()
  {
    // Writes the prefs file directly in key=value lines; Replay0 has no stadium key.
    File.WriteAllText("PlayerPrefs.txt", "ReplayCount=2\nReplay0_Name=Long shot\nReplay1_Name=Free kick\nReplay1_Stadium=3\n");
  }

  [Fact]
  public void ReplaysListsSavedReplays()
  {
    SaveReplays();
    Run("Replays Show");
    // List entries are named 0, 1 under Offset, with text numbered from 1.
    Assert.Equal("1) Long shot", Text("Replays/List/Offset/0/Text"));
    Assert.Equal("2) Free kick", Text("Replays/List/Offset/1/Text"));
    Assert.False(Find("Replays/List/Empty").activeSelf);
    Run("Replays Hide");
    Assert.False(Find("Replays/List").activeSelf);
  }

  [Fact]
  public void ReplayItemPlaysThatReplay()
  {
    SaveReplays();
    // Index 1 is the second replay, saved with stadium 3.
    Run("Replays Show", "Replays BtnReplayItem 1");
    Assert.Equal(1, Setting.replayNo);
    Assert.True(Setting.replayMode);
    Assert.Equal(3, Setting.currentStadium);
    Assert.Contains("load level: Game", output.ToString());
  }

  [Fact]
  public void DeleteAllAsksThenDeletesDownToTheEmptyLabel()
  {
    SaveReplays();
    Run("Replays Show", "Replays BtnDelete");
    Assert.Equal("Delete all replays?", Text("MessageBox/Box/Text"));
    Assert.True(Find("MessageBox/Box/No").activeSelf);
    Run("MessageBox BtnOk");
    // All replay keys are gone and only ReplayCount=0 remains in the file.
    Assert.Equal("ReplayCount=0\n", File.ReadAllText("PlayerPrefs.txt"));
    Assert.Equal(1, Find("Replays/List/Offset").transform.childCount);
    Assert.True(Find("Replays/List/Empty").activeSelf);
    Assert.False(Find("Replays/List/Delete").activeSelf);
  }

  [Fact]
  public void DeleteAllAnsweredNoKeepsReplays()
  {
    SaveReplays();
    // BtnNo's Dismiss clears messageOk, so the later BtnOk has no handler to run and the count
    // stays 2.
    Run("Replays Show", "Replays BtnDelete", "MessageBox BtnNo", "MessageBox BtnOk");
    Assert.Equal(2, UserPrefs.GetInt("ReplayCount", 0));
  }

  [Fact]
  public void ScrollViewShrinksItemsAwayFromTheCentre()
  {
    // show runs a frame, so LateUpdate has set the scales; Build sends no LateUpdate.
    Run("show");
    Assert.Equal(1, Find("ScrollView/Item0").transform.localScale.x);
    Assert.Equal(0.9375f, Find("ScrollView/Item285").transform.localScale.x);
    Assert.Equal(1, Find("ScrollView/Item1140").transform.localScale.x);
  }
}
