/*
 * Hides the rate-gift object on request; rateGift must be set first.
 */
using UnityEngine;

public class MenuFooter : MonoBehaviour
{
  public GameObject rateGift;

  public void HideRateGift()
  {
    rateGift.SetActive(false);
  }
}
