/*
 * Passes each call straight to PlayerPrefs under the same key, so values written here and through
 * PlayerPrefs are one and the same.
 */
using UnityEngine;

public static class UserPrefs
{
  public static int GetInt(string key, int defaultValue)
  {
    return PlayerPrefs.GetInt(key, defaultValue);
  }

  public static void SetInt(string key, int value)
  {
    PlayerPrefs.SetInt(key, value);
  }

  public static string GetString(string key, string defaultValue)
  {
    return PlayerPrefs.GetString(key, defaultValue);
  }

  public static void DeleteKey(string key)
  {
    PlayerPrefs.DeleteKey(key);
  }
}
