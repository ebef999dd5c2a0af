// Stand-in for the Unity engine, which is not rebuilt here: only the members the game's scripts
// and the example call. What a device or renderer would do (sound, a URL, a level, an animation)
// prints one line instead.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
  public class Object
  {
    public string name;
    static List<GameObject> destroyed = new List<GameObject>();

    /// <summary>
    /// Copies components shallowly and keeps the name, unlike Unity, which appends (Clone) and
    /// points references inside the copied hierarchy at the copies; only GameObjects are accepted.
    /// </summary>
    public static Object Instantiate(Object original)
    {
      GameObject source = (GameObject)original;
      GameObject copy = new GameObject(source.name);
      copy.activeSelf = source.activeSelf;
      foreach (Component component in source.components)
      {
        if (component is Transform)
          continue;
        Component clone = (Component)component.MemberwiseClone();
        clone.gameObject = copy;
        copy.components.Add(clone);
      }
      for (int i = 0; i < source.transform.childCount; i++)
        ((GameObject)Instantiate(source.transform.GetChild(i).gameObject)).transform.parent = copy.transform;
      return copy;
    }

    // As in Unity, the object goes at the end of the frame.
    public static void Destroy(Object obj)
    {
      // Only GameObjects can be queued here, unlike Unity, which also destroys components.
      if (!destroyed.Contains((GameObject)obj))
        destroyed.Add((GameObject)obj);
    }

    // Called by the host at the end of each frame.
    public static void EndFrame()
    {
      // A destroyed object still compares non-null here, unlike Unity, where it then equals null.
      foreach (GameObject gameObject in destroyed)
      {
        gameObject.transform.parent = null;
        GameObject.SetRoot(gameObject, false);
      }
      destroyed.Clear();
    }
  }

  public class GameObject : Object
  {
    static List<GameObject> roots = new List<GameObject>();
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
      this.name = name;
      activeSelf = true;
      AddComponent<Transform>();
      SetRoot(this, true);
    }

    public Transform transform { get { return (Transform)components[0]; } }
    public bool activeSelf { get; internal set; }
    public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

    /// <summary>
    /// Only sets the flag: no OnEnable or OnDisable is sent, unlike Unity.
    /// </summary>
    public void SetActive(bool value)
    {
      activeSelf = value;
    }

    /// <summary>
    /// The whole string is matched as one name, unlike Unity, which also accepts a slash path.
    /// </summary>
    public static GameObject Find(string name)
    {
      foreach (GameObject root in roots)
        foreach (Transform transform in root.GetComponentsInChildren<Transform>())
          if (transform.gameObject.name == name)
            return transform.gameObject;
      return null;
    }

    internal static void SetRoot(GameObject gameObject, bool root)
    {
      roots.Remove(gameObject);
      if (root)
        roots.Add(gameObject);
    }

    public T GetComponent<T>() where T : Component
    {
      foreach (Component component in components)
        if (component is T)
          return (T)component;
      return null;
    }

    /// <summary>
    /// Unity would run Awake and OnEnable here on an active object; this stub calls nothing.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
      T component = new T();
      component.gameObject = this;
      components.Add(component);
      return component;
    }

    public T[] GetComponentsInChildren<T>() where T : Component
    {
      List<T> found = new List<T>();
      if (activeInHierarchy)
      {
        foreach (Component component in components)
          if (component is T)
            found.Add((T)component);
        for (int i = 0; i < transform.childCount; i++)
          found.AddRange(transform.GetChild(i).gameObject.GetComponentsInChildren<T>());
      }
      return found.ToArray();
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }
    public Animation animation { get { return GetComponent<Animation>(); } }

    public T GetComponent<T>() where T : Component
    {
      return gameObject.GetComponent<T>();
    }
  }

  public class Behaviour : Component
  {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour
  {
    /// <summary>
    /// Empty, since nothing runs coroutines here; Unity stops the behaviour's running coroutines.
    /// </summary>
    public void StopAllCoroutines()
    {
    }
  }

  public class Transform : Component
  {
    Transform parentTransform;
    List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);

    public Transform parent
    {
      get { return parentTransform; }
      set
      {
        if (parentTransform != null)
          parentTransform.children.Remove(this);
        parentTransform = value;
        if (value != null)
          value.children.Add(this);
        GameObject.SetRoot(gameObject, value == null);
      }
    }
    public int childCount { get { return children.Count; } }

    public Transform GetChild(int index)
    {
      return children[index];
    }

    public Transform Find(string path)
    {
      Transform found = this;
      foreach (string name in path.Split('/'))
      {
        found = found.children.Find(child => child.gameObject.name == name);
        if (found == null)
          return null;
      }
      return found;
    }

    public Transform FindChild(string name)
    {
      return Find(name);
    }
  }

  public class BoxCollider : Behaviour
  {
  }

  public class Animation : Behaviour
  {
    public void Play()
    {
      Debug.Log("animation: " + gameObject.name);
    }

    public void Play(string animation)
    {
      Debug.Log("animation: " + gameObject.name + " " + animation);
    }
  }

  public class AudioClip : Object
  {
    public AudioClip(string name)
    {
      this.name = name;
    }
  }

  public class AudioSource : Behaviour
  {
    public void PlayOneShot(AudioClip clip)
    {
      Debug.Log("sound: " + clip.name);
    }
  }

  public static class Debug
  {
    public static void Log(object message)
    {
      System.Console.WriteLine(message);
    }
  }

  public static class Application
  {
    public static void OpenURL(string url)
    {
      Debug.Log("open URL: " + url);
    }

    public static void LoadLevel(string name)
    {
      Debug.Log("load level: " + name);
    }
  }

  public static class Time
  {
    static System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
    // Seconds a test moves the clock on by, instead of waiting.
    public static float skipped;

    public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds + skipped; } }
  }

  public struct Vector3
  {
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }
  }

  public static class Mathf
  {
    public static float Abs(float f)
    {
      return System.Math.Abs(f);
    }
  }

  public class HideInInspector : System.Attribute
  {
  }

  // Kept as "key=value" lines in PlayerPrefs.txt in the working folder, so that they outlast a run.
  public static class PlayerPrefs
  {
    const string path = "PlayerPrefs.txt";

    static Dictionary<string, string> Load()
    {
      Dictionary<string, string> prefs = new Dictionary<string, string>();
      if (File.Exists(path))
        foreach (string line in File.ReadAllLines(path))
          if (line.Contains("="))
            prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
      return prefs;
    }

    static void Save(Dictionary<string, string> prefs)
    {
      List<string> lines = new List<string>();
      foreach (KeyValuePair<string, string> pref in prefs)
        lines.Add(pref.Key + "=" + pref.Value);
      File.WriteAllLines(path, lines);
    }

    public static int GetInt(string key, int defaultValue)
    {
      int value;
      return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
      Dictionary<string, string> prefs = Load();
      prefs[key] = value.ToString();
      Save(prefs);
    }

    public static string GetString(string key, string defaultValue)
    {
      string value;
      return Load().TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void DeleteKey(string key)
    {
      Dictionary<string, string> prefs = Load();
      prefs.Remove(key);
      Save(prefs);
    }
  }

  // Stands in for the platform's sign-in: a local user is signed in at once.
  public class LocalUser
  {
    public void Authenticate(System.Action<bool> callback)
    {
      Debug.Log("signed in: local user");
      callback(true);
    }
  }

  public static class Social
  {
    public static LocalUser localUser = new LocalUser();
  }
}
