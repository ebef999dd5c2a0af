// Does the Unity player's part: builds the menu scene, then runs one typed line a frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scene
{
  /// <summary>
  /// Instance methods of any visibility, so Call reaches private handlers such as MessageBox.BtnOk,
  /// but never static ones.
  /// </summary>
  const BindingFlags AnyMethod = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
  /// <summary>
  /// Roots built here; Send and the show command walk only these, and Build destroys them before
  /// building anew.
  /// </summary>
  static List<GameObject> roots = new List<GameObject>();

  /// <summary>
  /// A null parent makes a root here. An inactive object hides its whole subtree from Send and from
  /// show.
  /// </summary>
  static GameObject Add(string name, GameObject parent, bool active = true)
  {
    GameObject gameObject = new GameObject(name);
    if (parent == null)
      roots.Add(gameObject);
    else
      gameObject.transform.parent = parent.transform;
    gameObject.SetActive(active);
    return gameObject;
  }

  static UILabel Label(string name, GameObject parent, string text)
  {
    UILabel label = Add(name, parent).AddComponent<UILabel>();
    label.text = text;
    return label;
  }

  // The menu scene, with the Inspector fields set; an earlier scene is unloaded first.
  public static void Build()
  {
    // Old behaviours hear OnDisable before their roots are queued for destruction.
    Send("OnDisable");
    foreach (GameObject root in roots)
      Object.Destroy(root);
    // Destroy only queues, so the frame ends now to detach the old roots; otherwise
    // GameObject.Find would still return the old objects for the names built below.
    Object.EndFrame();
    roots.Clear();

    GameObject menuObject = Add("Menu", null);
    MenuScript menu = menuObject.AddComponent<MenuScript>();
    // Order must match MenuPages, since MenuScript indexes pages by the enum's value.
    menu.pages = new GameObject[] { Add("Main", menuObject), Add("GameModes", menuObject, false) };
    menu.coinsLabel = Label("Coins", menuObject, "0");
    menu.ticketLabel = Label("Tickets", menuObject, "0");
    menu.menuFooter = Add("Footer", menuObject).AddComponent<MenuFooter>();
    menu.menuFooter.rateGift = Add("RateGift", menu.menuFooter.gameObject);

    GameObject messageObject = Add("MessageBox", null);
    MessageBox messageBox = messageObject.AddComponent<MessageBox>();
    messageBox.box = Add("Box", messageObject, false);
    messageBox.text = Label("Text", messageBox.box, "");
    messageBox.okButton = Add("Ok", messageBox.box);
    messageBox.noButton = Add("No", messageBox.box);

    GameObject soundManager = Add("SoundManager", null);
    soundManager.AddComponent<SoundManager>();
    soundManager.AddComponent<AudioSource>();
    GameObject salesWindow = Add("SalesWindow", null);
    salesWindow.AddComponent<SalesWindow>();
    salesWindow.AddComponent<Animation>();
    GameObject buttonSale = Add("ButtonSale", null);
    buttonSale.AddComponent<Sales>().package = Add("Package", buttonSale);

    GameObject dialog = Add("PurchaseDialog", null);
    dialog.AddComponent<Animation>();
    PurchaseScript purchase = dialog.AddComponent<PurchaseScript>();
    purchase.title = Label("Title", dialog, "");
    purchase.beepSound = new AudioClip("beep");
    purchase.menuScript = menu;
    purchase.googleAnalytics = Add("GoogleAnalytics", null).AddComponent<GoogleAnalyticsV3>();
    purchase.storeScript = Add("Store", null).AddComponent<StoreScript>();
    purchase.buyList = Add("BuyList", dialog);
    Add("free-coin", purchase.buyList);
    // One child per id in purchase.IAPids, read before any Awake has been sent.
    foreach (string id in purchase.IAPids)
      Add(id, purchase.buyList);
    purchase.freeList = Add("FreeList", dialog, false);
    foreach (string name in new string[] { "watch", "watch2", "rate-us", "like-us", "login-facebook", "login-google" })
    {
      // Each free reward gets a child named button, with a collider and a GET label.
      GameObject button = Add("button", Add(name, purchase.freeList));
      button.AddComponent<BoxCollider>();
      Label("Label", button, "GET");
    }

    GameObject rankObject = Add("RankUp", null);
    RankUp rankUp = rankObject.AddComponent<RankUp>();
    rankUp.rankAnim = rankObject.AddComponent<Animation>();
    rankUp.tadaSound = new AudioClip("tada");
    rankUp.nlFlare = Add("Flare", rankObject, false);
    rankUp.nlTitle = Add("RankTitle", rankObject, false);
    rankUp.nlBg = Add("Bg", rankObject, false);
    rankUp.rankLabel = Label("RankLabel", rankObject, "");
    // These alias the label's and sprite's own objects; Label always leaves its object active,
    // hence the SetActive calls below.
    rankUp.nlLabel = rankUp.rankLabel.gameObject;
    rankUp.rankRank = Add("Rank", rankObject).AddComponent<UISprite>();
    rankUp.nlRank = rankUp.rankRank.gameObject;
    rankUp.nlLabel.SetActive(false);
    rankUp.nlRank.SetActive(false);

    GameObject replaysObject = Add("Replays", null);
    ReplaysScript replays = replaysObject.AddComponent<ReplaysScript>();
    replays.menuScript = menu;
    replays.arenaObj = Add("Arena", replaysObject, false);
    replays.listObj = Add("List", replaysObject, false);
    replays.listCam = Add("ListCam", replaysObject, false);
    replays.listOffset = Add("Offset", replays.listObj);
    replays.listItem = Add("Item", replays.listOffset, false);
    Label("Text", replays.listItem, "");
    replays.deleteButton = Add("Delete", replays.listObj);
    replays.emptyLabel = Label("Empty", replays.listObj, "No replays").gameObject;

    GameObject scrollView = Add("ScrollView", null);
    scrollView.AddComponent<ScrollViewScale>();
    foreach (int x in new int[] { 0, 285, 1140 })
    {
      GameObject item = Add("Item" + x, scrollView);
      item.AddComponent<UIDragDropItem>();
      item.transform.localPosition = new Vector3(x, 0, 0);
    }

    // Each Send reaches every behaviour before the next starts, so all Awake calls finish before
    // any OnEnable or Start.
    Send("Awake");
    Send("OnEnable");
    Send("Start");
  }

  static bool Call(MonoBehaviour behaviour, string name, string[] args)
  {
    // An overloaded name makes GetMethod throw AmbiguousMatchException; an absent one returns
    // false without calling anything.
    MethodInfo method = behaviour.GetType().GetMethod(name, AnyMethod);
    if (method == null)
      return false;
    ParameterInfo[] parameters = method.GetParameters();
    object[] values = new object[parameters.Length];
    for (int i = 0; i < parameters.Length; i++)
    {
      // A GameObject parameter gets the first active object with that name, or null; other text
      // goes through Convert.ChangeType, so "7" becomes int 7. Too few words throw
      // IndexOutOfRangeException; extra words are ignored.
      if (parameters[i].ParameterType == typeof(GameObject))
        values[i] = GameObject.Find(args[i]);
      else
        values[i] = Convert.ChangeType(args[i], parameters[i].ParameterType);
    }
    method.Invoke(behaviour, values);
    return true;
  }

  static void Send(string name, params string[] args)
  {
    // Behaviours on descendants are reached too; those lacking the method are skipped.
    foreach (GameObject root in roots)
      foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>())
        Call(behaviour, name, args);
  }

  /// <summary>
  /// Prints each active object, e.g. two spaces then Coins "0" scale 1 1 for the label under Menu,
  /// with children two spaces deeper; inactive subtrees are left out.
  /// </summary>
  static void Show(GameObject gameObject, string indent)
  {
    if (!gameObject.activeSelf)
      return;
    UILabel label = gameObject.GetComponent<UILabel>();
    UISprite sprite = gameObject.GetComponent<UISprite>();
    Vector3 scale = gameObject.transform.localScale;
    Console.WriteLine(indent + gameObject.name + (label != null ? " \"" + label.text + "\"" : "")
      + (sprite != null ? " sprite " + sprite.spriteName : "") + " scale " + scale.x + " " + scale.y);
    for (int i = 0; i < gameObject.transform.childCount; i++)
      Show(gameObject.transform.GetChild(i).gameObject, indent + "  ");
  }

  // One typed line is one frame.
  public static void Run(string line)
  {
    // A blank line returns before LateUpdate, so it is not a frame.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
      return;
    if (words[0] == "pause" || words[0] == "resume")
      Send("OnApplicationPause", (words[0] == "pause").ToString());
    else if (words[0] == "show")
      foreach (GameObject root in roots)
        Show(root, "");
    else
    {
      // Only the first active match is targeted, and only behaviours on it, not on its children;
      // every one with the method is called, e.g. RankUp AnimStart 3 Captain passes 3 and Captain.
      GameObject target = GameObject.Find(words[0]);
      bool called = false;
      if (target != null && words.Length > 1)
        foreach (MonoBehaviour behaviour in target.GetComponentsInChildren<MonoBehaviour>())
          if (behaviour.gameObject == target)
            called |= Call(behaviour, words[1], words[2..]);
      if (!called)
        Console.WriteLine("no such object and method: " + line);
    }
    // Every handled line, show and unknown commands included, ends with LateUpdate and the queued
    // destroys.
    Send("LateUpdate");
    Object.EndFrame();
  }
}

public static class Program
{
  public static void Main()
  {
    Scene.Build();
    string line;
    while ((line = Console.ReadLine()) != null)
    {
      // An exception skips that frame's LateUpdate and EndFrame but not later lines; reflection's
      // wrapper is unwrapped to print the handler's own message.
      try
      {
        Scene.Run(line);
      }
      catch (Exception e)
      {
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
      }
    }
  }
}
