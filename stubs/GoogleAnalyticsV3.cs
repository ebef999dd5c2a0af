// Stand-in for Google's analytics plug-in: a logged event prints the hit.
using UnityEngine;

public class EventHitBuilder
{
  public string hit = "";

  public EventHitBuilder SetEventCategory(string category)
  {
    hit += category;
    return this;
  }

  public EventHitBuilder SetEventAction(string action)
  {
    hit += " / " + action;
    return this;
  }

  public EventHitBuilder SetEventLabel(string label)
  {
    hit += " / " + label;
    return this;
  }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
  /// <summary>
  /// Only prints; the real plug-in sends this hit to Google Analytics.
  /// </summary>
  public void LogEvent(EventHitBuilder builder)
  {
    Debug.Log("analytics: " + builder.hit);
  }
}
