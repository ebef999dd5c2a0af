/*
 * Shows one shared box: Awake stores the instance that static Show and Dismiss use, so both need
 * Awake to have run. Show picks buttons by type, Wait showing none; Ok runs any messageOk
 * handlers, then either button hides the box and drops them.
 */
using UnityEngine;

public enum MessageBoxType
{
  OnlyOk,
  Wait,
  YesNo
}

public enum AlertType
{
  Warning,
  Question
}

public class MessageBox : MonoBehaviour
{
  public GameObject box;
  public UILabel text;
  public GameObject okButton;
  public GameObject noButton;

  public static event System.Action messageOk;
  static MessageBox instance;

  void Awake()
  {
    instance = this;
  }

  public static void Show(string text, MessageBoxType type, AlertType alert)
  {
    instance.text.text = Localization.Get(text);
    instance.okButton.SetActive(type != MessageBoxType.Wait);
    instance.noButton.SetActive(type == MessageBoxType.YesNo);
    instance.box.SetActive(true);
  }

  public static void Dismiss()
  {
    instance.box.SetActive(false);
    messageOk = null;
  }

  void BtnOk()
  {
    if (messageOk != null)
      messageOk();
    Dismiss();
  }

  void BtnNo()
  {
    Dismiss();
  }
}
