// Stand-in for the Facebook sign-in SDK: a local user is signed in at once.
using UnityEngine;

public static class FB
{
  public static void Login(System.Action<bool> callback)
  {
    Debug.Log("Facebook: signed in");
    callback(true);
  }
}
