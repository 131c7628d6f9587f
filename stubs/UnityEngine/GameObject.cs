// Stand-in for the Unity engine's GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public sealed class GameObject : Object {
    [NonSerialized] internal readonly List<Component> components = new List<Component>();
    [NonSerialized] internal SceneData sceneData;
    bool _active = true;
    public string tag = "Untagged";
    public int layer;

    public GameObject() : this("GameObject") { }
    public GameObject(string name) : this(name, true) { }
    internal GameObject(string name, bool inScene) {
      this.name = name;
      attach(new RectTransform());
      if (inScene) moveToScene(EngineHost.targetScene());
    }

    public GameObject gameObject => this;
    public Transform transform => (Transform) components[0];
    public bool activeSelf => _active;
    public bool activeInHierarchy =>
      _active && !destroyed && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : sceneData != null);

    public void SetActive(bool value) {
      if (_active == value) return;
      _active = value;
      EngineHost.refresh(this);
    }

    /// <summary>
    /// An undefined tag simply compares unequal and gives false here, whereas Unity reports an
    /// error for a tag that is not defined in its tag list.
    /// </summary>
    public bool CompareTag(string t) => tag == t;

    internal Component attach(Component c) {
      c.go = this;
      components.Add(c);
      if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
      return c;
    }

    internal void moveToScene(SceneData s) {
      sceneData?.roots.Remove(this);
      sceneData = s;
      s?.roots.Add(this);
      EngineHost.refresh(this);
    }

    public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));
    public Component AddComponent(Type type) {
      if (typeof(Transform).IsAssignableFrom(type)) return transform;
      foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
        if (GetComponent(r.type) == null) AddComponent(r.type);
      var c = attach((Component) Activator.CreateInstance(type, true));
      if (c is Behaviour b) b.sync();
      return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
      GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
    public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) {
      results.Clear();
      results.AddRange(GetComponentsInChildren<T>(includeInactive));
    }
    /// Without includeInactive, stops at objects set inactive (prefabs outside a scene count as active).
    internal IEnumerable<Component> GetComponentsInChildren(Type type, bool includeInactive) {
      if (!includeInactive && !_active) return Enumerable.Empty<Component>();
      return components.Where(type.IsInstanceOfType)
        .Concat(transform.children.ToArray().SelectMany(c => c.gameObject.GetComponentsInChildren(type, includeInactive)));
    }

    public T GetComponentInParent<T>() {
      for (var t = transform; t != null; t = t.parent)
        if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c) return c;
      return default;
    }

    /// Active objects only; a name with '/' is a path from a root object.
    public static GameObject Find(string name) {
      var roots = EngineHost.allScenes().SelectMany(s => s.roots.ToArray()).Where(r => r.activeInHierarchy);
      if (name.Contains('/')) {
        var parts = name.TrimStart('/').Split('/', 2);
        return roots.Where(r => r.name == parts[0]).Select(r => r.transform.Find(parts[1]))
          .FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
      }
      return roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).FirstOrDefault(t => t.name == name)?.gameObject;
    }
  }

  public class Component : Object {
    [NonSerialized] internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public bool CompareTag(string t) => go.CompareTag(t);

    public T GetComponent<T>() => go.GetComponent<T>();
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) =>
      go.GetComponentsInChildren(includeInactive, results);
    public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
  }

  public class Behaviour : Component {
    bool _enabled = true;
    [NonSerialized] internal bool awoken, live;

    public bool enabled {
      get => _enabled;
      set { if (_enabled == value) return; _enabled = value; sync(); }
    }
    public bool isActiveAndEnabled => live;

    /// Brings the Awake/OnEnable/OnDisable state in line with the object's activity, as Unity does.
    internal void sync() {
      if (destroyed || EngineHost.building > 0) return;
      var goActive = go.activeInHierarchy;
      if (goActive && !awoken) { awoken = true; EngineHost.send(this, "Awake"); }
      var now = goActive && _enabled && awoken && !destroyed;
      if (now == live) return;
      live = now;
      if (now) EngineHost.send(this, "OnEnable");
      else {
        EngineHost.send(this, "OnDisable");
        if (!go.activeInHierarchy && this is MonoBehaviour mb) mb.StopAllCoroutines();
      }
    }
  }

  public class MonoBehaviour : Behaviour {
    [NonSerialized] internal bool started;

    public Coroutine StartCoroutine(IEnumerator routine) {
      var c = new Coroutine(this, routine);
      EngineHost.coroutines.Add(c);
      c.tick();
      return c;
    }
    public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
    public void StopAllCoroutines() {
      foreach (var c in EngineHost.coroutines) if (c.owner == this) c.done = true;
    }
  }
}
