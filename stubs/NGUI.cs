// Stand-in for the NGUI asset: only the members the game's scripts call.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UILabel : MonoBehaviour
{
  public string text;
}

public class UISprite : MonoBehaviour
{
  public string spriteName;
}

public class UIDragDropItem : MonoBehaviour
{
}

public static class Localization
{
  static Dictionary<string, string> words;

  // Reads Resources/Localization.txt, "KEY,English" rows; an absent key comes back as itself.
  public static string Get(string key)
  {
    if (words == null)
    {
      words = new Dictionary<string, string>();
      foreach (string line in File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Localization.txt")))
        words[line.Substring(0, line.IndexOf(','))] = line.Substring(line.IndexOf(',') + 1).Trim('"');
    }
    string word;
    return words.TryGetValue(key, out word) ? word : key;
  }
}
