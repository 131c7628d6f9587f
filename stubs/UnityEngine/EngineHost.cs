// Stand-in for the Unity engine's player loop: the host steps frames, loads scenes and queues input here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine {
  public static class EngineHost {
    /// <summary>
    /// Each frame moves every clock by exactly this much (game time scaled by timeScale), however
    /// long the frame really took; Unity measures the real time that passed instead.
    /// </summary>
    public const float frameTime = 1f / 60;
    public static bool isEditor;
    /// Android unless the host starts as on an iPhone.
    public static RuntimePlatform platform = RuntimePlatform.Android;
    public static string prefsPath = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "playerprefs.json";
    public static readonly List<string> openedUrls = new List<string>();
    public static Vector3 acceleration;

    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<Object> destroyQueue = new List<Object>();
    internal static readonly List<WebCall> webCalls = new List<WebCall>();
    /// What Java calls back, delivered on the next frame as the engine does.
    internal static readonly List<Action> javaCallbacks = new List<Action>();
    internal static readonly HashSet<KeyCode> keysQueued = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
    static readonly List<(GameObject go, string kind)> pointerQueue = new List<(GameObject, string)>();
    static readonly Dictionary<string, Action<Scene>> builders = new Dictionary<string, Action<Scene>>();
    static readonly List<string> buildOrder = new List<string>();
    internal static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> sceneOps =
      new List<(string, LoadSceneMode, AsyncOperation)>();
    internal static readonly List<SceneData> loaded = new List<SceneData>();
    internal static SceneData activeScene, buildingScene, ddolScene = new SceneData("DontDestroyOnLoad", -1);
    /// While above 0 (a scene or a clone being built) Awake and OnEnable wait until the build is done.
    internal static int building;

    /// A scene's build index is the order of registration; "*" builds every scene not registered by name.
    public static void registerScene(string name, Action<Scene> build) {
      if (!builders.ContainsKey(name) && name != "*") buildOrder.Add(name);
      builders[name] = build;
    }
    internal static int buildIndex(string name) => buildOrder.IndexOf(name);
    internal static string sceneName(int index) => buildOrder[index];

    /// Objects outside any scene (prefabs): never active, never destroyed by scene loads; Instantiate clones them.
    public static GameObject prefab(GameObject go) {
      go.transform.SetParent(null);
      go.moveToScene(null);
      return go;
    }

    /// The objects kept by DontDestroyOnLoad live in this scene.
    public static Scene dontDestroyOnLoadScene => new Scene(ddolScene);

    public static void queueKey(KeyCode key) => keysQueued.Add(key);
    public static void queueClick(GameObject go) => pointerQueue.Add((go, "click"));
    public static void queuePointerDown(GameObject go) => pointerQueue.Add((go, "down"));
    public static void queuePointerUp(GameObject go) => pointerQueue.Add((go, "up"));

    /// Calls OnTriggerEnter2D (OnTriggerExit2D when they part) on both objects' components, each with the other's collider.
    public static void trigger(GameObject a, GameObject b, bool exit = false) {
      Collider2D ca = collider(a), cb = collider(b);
      var message = exit ? "OnTriggerExit2D" : "OnTriggerEnter2D";
      sendAll(a, message, cb);
      sendAll(b, message, ca);
    }
    static Collider2D collider(GameObject go) => go.GetComponent<Collider2D>() ?? go.AddComponent<Collider2D>();

    /// Calls OnCollisionEnter2D on both objects' components with a Collision2D that describes the other.
    public static void collide(GameObject a, GameObject b) {
      Collider2D ca = collider(a), cb = collider(b);
      sendAll(a, "OnCollisionEnter2D", new Collision2D(ca, cb));
      sendAll(b, "OnCollisionEnter2D", new Collision2D(cb, ca));
    }

    public static void stepSeconds(float seconds) {
      for (var i = 0; i < Math.Ceiling(seconds / frameTime - 1e-4); i++) step();
    }

    public static void step() {
      // A frame waits for the open web calls at most its own time; one still open is done on a later frame.
      Task.WaitAll(webCalls.Select(c => c.task).ToArray(), TimeSpan.FromSeconds(frameTime));
      foreach (var c in webCalls) c.done = c.task.IsCompleted;
      webCalls.RemoveAll(c => c.done);
      var callbacks = javaCallbacks.ToArray();
      javaCallbacks.Clear();
      foreach (var callback in callbacks) callback();
      Time.frameCount++;
      Time.unscaledTime += frameTime;
      Time.realtimeSinceStartup += frameTime;
      Time.deltaTime = frameTime * Time.timeScale;
      Time.time += Time.deltaTime;
      keysDown.Clear();
      keysDown.UnionWith(keysQueued);
      keysQueued.Clear();
      processScenes(false);
      forLive(b => !b.started, b => {
        b.started = true;
        if (send(b, "Start") is System.Collections.IEnumerator e) b.StartCoroutine(e);
      });
      // Pointer events go out after Start and before FixedUpdate and Update; in Unity the
      // EventSystem sends them from its own Update, among the other Update calls.
      deliverPointers();
      float frameDelta = Time.deltaTime, frameTimeNow = Time.time;
      // Catch-up has no cap here, unlike Unity's Time.maximumDeltaTime, so a large timeScale runs
      // as many FixedUpdate steps as the game time needs.
      while (Time.fixedTime + Time.fixedDeltaTime <= frameTimeNow && Time.fixedDeltaTime > 0) {
        Time.fixedTime += Time.fixedDeltaTime;
        Time.time = Time.fixedTime;
        Time.deltaTime = Time.fixedDeltaTime;
        forLive(b => b.started, b => send(b, "FixedUpdate"));
        Rigidbody2D.simulate(Time.fixedDeltaTime);
      }
      Time.time = frameTimeNow;
      Time.deltaTime = frameDelta;
      forLive(b => b.started, b => send(b, "Update"));
      foreach (var c in coroutines.ToArray()) if (!c.done && c.frame != Time.frameCount) c.tick();
      coroutines.RemoveAll(c => c.done);
      forLive(b => b.started, b => send(b, "LateUpdate"));
      foreach (var o in destroyQueue.ToArray()) destroyNow(o);
      destroyQueue.Clear();
      processScenes(true);
    }

    static void forLive(Func<MonoBehaviour, bool> when, Action<MonoBehaviour> act) {
      foreach (var b in behaviours.ToArray()) if (b.live && when(b)) act(b);
    }

    static void deliverPointers() {
      var queue = pointerQueue.ToArray();
      pointerQueue.Clear();
      var eventSystem = EventSystem.current;
      // With no EventSystem at all the events still go out here, while Unity delivers none without
      // one; a disabled one drops the whole queue.
      if (eventSystem != null && !eventSystem.isActiveAndEnabled) return;
      foreach (var (go, kind) in queue) {
        var data = new PointerEventData(eventSystem);
        for (var t = go.transform; t != null; t = t.parent) {
          var live = t.gameObject.components.OfType<Behaviour>().Where(b => b.live).ToArray();
          var handlers =
            kind == "click" ? live.OfType<IPointerClickHandler>().Select(h => (Action) (() => h.OnPointerClick(data))) :
            kind == "down" ? live.OfType<IPointerDownHandler>().Select(h => (Action) (() => h.OnPointerDown(data))) :
            live.OfType<IPointerUpHandler>().Select(h => (Action) (() => h.OnPointerUp(data)));
          var list = handlers.ToArray();
          if (list.Length == 0) continue;
          foreach (var h in list) h();
          break;
        }
      }
    }

    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

    /// Calls a message method by name, private ones too, as Unity does; null when the type has none.
    internal static object send(Component c, string message, params object[] args) {
      var key = (c.GetType(), message);
      if (!methods.TryGetValue(key, out var m)) {
        for (var t = c.GetType(); m == null && t != null; t = t.BaseType)
          m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .FirstOrDefault(mi => mi.Name == message && mi.GetParameters().Length == args.Length);
        methods[key] = m;
      }
      if (m == null) return null;
      try { return m.Invoke(c, args); }
      catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
    }

    /// Disabled behaviours get physics messages too, as in Unity; inactive objects don't.
    static void sendAll(GameObject go, string message, object arg) {
      if (!go.activeInHierarchy) return;
      foreach (var b in go.components.OfType<MonoBehaviour>().ToArray()) send(b, message, arg);
    }

    internal static void refresh(GameObject go) {
      if (building > 0) return;
      foreach (var b in go.components.OfType<Behaviour>().ToArray()) b.sync();
      foreach (var c in go.transform.children.ToArray()) refresh(c.gameObject);
    }

    internal static void destroyNow(Object o) {
      if (!Object.alive(o)) return;
      switch (o) {
        case GameObject go:
          go.SetActive(false);
          foreach (var t in go.GetComponentsInChildren<Transform>(true)) {
            foreach (var c in t.gameObject.components.ToArray()) destroyComponent(c);
            t.gameObject.destroyed = true;
          }
          go.transform.setParentRaw(null);
          go.sceneData?.roots.Remove(go);
          break;
        case Component c:
          destroyComponent(c);
          c.go.components.Remove(c);
          break;
        default:
          o.destroyed = true;
          break;
      }
    }

    static void destroyComponent(Component c) {
      if (c is Behaviour b) {
        if (b.live) { b.live = false; send(b, "OnDisable"); }
        if (b is MonoBehaviour mb) {
          mb.StopAllCoroutines();
          if (b.awoken) send(b, "OnDestroy");
          behaviours.Remove(mb);
        }
      }
      c.destroyed = true;
    }

    internal static SceneData targetScene() {
      if (buildingScene != null) return buildingScene;
      if (activeScene == null) {
        // With no scene loaded, new objects go into an unnamed scene made here with build index
        // -1; in Unity a loaded active scene always exists.
        activeScene = new SceneData("", -1) { isLoaded = true };
        loaded.Add(activeScene);
      }
      return activeScene;
    }

    internal static IEnumerable<SceneData> allScenes() => loaded.Append(ddolScene);

    /// Loads the queued scenes in order. An asynchronous load takes frames: at each frame's end its progress
    /// goes up a quarter, and at the end of the frame after it showed 75% the scene loads.
    static void processScenes(bool frameEnd) {
      while (sceneOps.Count > 0) {
        var (name, mode, op) = sceneOps[0];
        if (op != null && !(frameEnd && op.progress >= .75f)) {
          if (frameEnd) op.progress += .25f;
          return;
        }
        sceneOps.RemoveAt(0);
        loadNow(name, mode);
        if (op != null) { op.progress = 1; op.isDone = true; }
      }
    }

    static void loadNow(string name, LoadSceneMode mode) {
      if (mode == LoadSceneMode.Single) foreach (var s in loaded.ToArray()) unload(s);
      var scene = new SceneData(name, buildIndex(name));
      loaded.Add(scene);
      if (mode == LoadSceneMode.Single || activeScene == null) activeScene = scene;
      if (builders.TryGetValue(name, out var build) || builders.TryGetValue("*", out build)) {
        var previous = buildingScene;
        buildingScene = scene;
        building++;
        try { build(new Scene(scene)); }
        finally { building--; buildingScene = previous; }
      }
      scene.isLoaded = true;
      foreach (var s in new[] { scene, ddolScene }) foreach (var r in s.roots.ToArray()) refresh(r);
    }

    internal static void unload(SceneData s) {
      foreach (var r in s.roots.ToArray()) destroyNow(r);
      s.isLoaded = false;
      loaded.Remove(s);
      if (activeScene == s) activeScene = loaded.FirstOrDefault();
    }

    /// Drops every object, scene, queue and setting that a run leaves behind, for a fresh start.
    public static void reset() {
      foreach (var s in allScenes()) foreach (var r in s.roots) foreach (var t in r.GetComponentsInChildren<Transform>(true)) {
        t.gameObject.destroyed = true;
        foreach (var c in t.gameObject.components) c.destroyed = true;
      }
      loaded.Clear();
      ddolScene = new SceneData("DontDestroyOnLoad", -1);
      activeScene = buildingScene = null;
      building = 0;
      behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); webCalls.Clear(); javaCallbacks.Clear();
      keysQueued.Clear(); keysDown.Clear(); pointerQueue.Clear(); sceneOps.Clear();
      builders.Clear(); buildOrder.Clear(); openedUrls.Clear();
      acceleration = Vector3.zero;
      Time.reset();
      PlayerPrefs.reset();
      AudioListener.pause = false;
      Physics2D.gravity = new Vector2(0, -9.81f);
    }
  }

  internal class SceneData {
    internal readonly string name;
    internal readonly int buildIndex;
    internal readonly List<GameObject> roots = new List<GameObject>();
    internal bool isLoaded;
    internal SceneData(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
  }
}
