/*
 * Holds game state in static fields shared by every script; the static constructor fills all 27
 * storeBall slots so any can be marked opened without a null check.
 */
using UnityEngine;

public class StoreItem
{
  public int opened;
}

public static class Setting
{
  public static int loginBonusFacebook;
  public static int loginBonusGoogle;
  public static bool IAPReady;
  public static StoreItem[] storeBall = new StoreItem[27];
  public static int currentBall;
  public static int lastCoins;
  public static int playerTicket;
  public static SalePackage currentSalePackage;
  public static long salePackageEndTime;
  public static int replayNo;
  public static bool replayMode;
  public static int currentStadium;

  static Setting()
  {
    for (int i = 0; i < storeBall.Length; i++)
      storeBall[i] = new StoreItem();
  }
}
