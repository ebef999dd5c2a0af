/*
 * Saves a bought ball, jersey or crampon as e.g. Ball7_Open=1; only balls also update Setting,
 * selecting the ball unless fromStart.
 */
using UnityEngine;

public class StoreScript : MonoBehaviour
{
  public void BallBuy(int no, bool fromStart)
  {
    UserPrefs.SetInt("Ball" + no + "_Open", 1);
    Setting.storeBall[no].opened = 1;
    if (!fromStart)
      Setting.currentBall = no;
  }

  public void JerseyBuy(int no, bool fromStart)
  {
    UserPrefs.SetInt("Jersey" + no + "_Open", 1);
  }

  public void CramponBuy(int no, bool fromStart)
  {
    UserPrefs.SetInt("Crampon" + no + "_Open", 1);
  }
}
