/*
 * Shows one menu page at a time, remembering the previous one for BtnBack, and fills the coin and
 * ticket labels from Setting; each sign-in callback pays a one-time 5000-coin bonus, flagged per
 * platform in Setting.
 */
using UnityEngine;

public enum MenuPages
{
  Main,
  GameModes
}

public class MenuScript : MonoBehaviour
{
  public GameObject[] pages;
  public UILabel coinsLabel;
  public UILabel ticketLabel;
  public MenuFooter menuFooter;

  MenuPages currentPage = MenuPages.Main;
  MenuPages lastPage = MenuPages.Main;

  public void ChangePage(MenuPages page)
  {
    // pages is indexed by enum value, so it needs an entry for each MenuPages member, in order.
    pages[(int)currentPage].SetActive(false);
    pages[(int)page].SetActive(true);
    lastPage = currentPage;
    currentPage = page;
  }

  public void BtnBack()
  {
    // Calling it again returns forward, since lastPage becomes the page just left.
    ChangePage(lastPage);
  }

  public void RefreshUserInfo(bool animate)
  {
    coinsLabel.text = Setting.lastCoins.ToString();
    ticketLabel.text = Setting.playerTicket.ToString();
  }

  public void LoadLevel(string level)
  {
    Application.LoadLevel(level);
  }

  public void BtnFBLogin()
  {
    FB.Login(FBLoginCallback);
  }

  public void btnGoogleLogin()
  {
    Social.localUser.Authenticate(GoogleLoginCallback);
  }

  void FBLoginCallback(bool success)
  {
    if (success && Setting.loginBonusFacebook == 0)
    {
      Setting.loginBonusFacebook = 1;
      Setting.lastCoins += 5000;
      RefreshUserInfo(false);
    }
  }

  void GoogleLoginCallback(bool success)
  {
    if (success && Setting.loginBonusGoogle == 0)
    {
      Setting.loginBonusGoogle = 1;
      Setting.lastCoins += 5000;
      RefreshUserInfo(false);
    }
  }
}
