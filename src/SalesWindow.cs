/*
 * Plays popup_close through the Animation component on this same object.
 */
using UnityEngine;

public class SalesWindow : MonoBehaviour
{
  public void BtnCloseTicket()
  {
    animation.Play("popup_close");
  }
}
