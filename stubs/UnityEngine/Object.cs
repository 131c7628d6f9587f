// Stand-in for the Unity engine's Object: names, Unity's null for destroyed objects, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    static int lastId;
    [NonSerialized] internal int id = ++lastId;
    [NonSerialized] internal bool destroyed;
    string _name = "";

    public virtual string name { get => _name; set => _name = value; }
    public int GetInstanceID() => id;
    public override string ToString() => $"{name} ({GetType().FullName})";
    public override int GetHashCode() => id;
    public override bool Equals(object other) => other is Object o ? this == o : other == null && !alive(this);

    internal static bool alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

    public static bool operator ==(Object a, Object b) =>
      ReferenceEquals(a, b) || (ReferenceEquals(a, null) ? !alive(b) : ReferenceEquals(b, null) && !alive(a));
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => alive(o);

    public static T Instantiate<T>(T original) where T : Object => (T) Cloner.clone(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T) Cloner.clone(original, parent);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
      var clone = (T) Cloner.clone(original, null);
      var t = clone is GameObject go ? go.transform : (clone as Component)?.transform;
      if (t != null) { t.position = position; t.rotation = rotation; }
      return clone;
    }

    /// Destroyed at the end of the frame, as Unity does.
    public static void Destroy(Object obj) { if (alive(obj)) EngineHost.destroyQueue.Add(obj); }

    /// Root objects only, as in Unity.
    public static void DontDestroyOnLoad(Object target) {
      var go = target as GameObject ?? (target as Component)?.gameObject;
      if (go != null && go.transform.parent == null) go.moveToScene(EngineHost.ddolScene);
    }

    public static T FindObjectOfType<T>() where T : Object => (T) FindObjectOfType(typeof(T));
    public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    /// <summary>
    /// Only components under active root objects are searched. Asking for GameObject,
    /// ScriptableObject or another non-component type therefore gives an empty array here, while
    /// Unity returns the loaded objects of that type.
    /// </summary>
    public static Object[] FindObjectsOfType(Type type) =>
      EngineHost.allScenes().SelectMany(s => s.roots.ToArray())
        .SelectMany(r => r.GetComponentsInChildren(type, false))
        .Cast<Object>().ToArray();

    internal Object shallowClone() {
      var c = (Object) MemberwiseClone();
      c.id = ++lastId;
      return c;
    }
  }

  public class ScriptableObject : Object {
    /// <summary>
    /// Only the constructor runs here; Unity also sends Awake and OnEnable to a newly created
    /// ScriptableObject.
    /// </summary>
    public static T CreateInstance<T>() where T : ScriptableObject => (T) Activator.CreateInstance(typeof(T), true);
  }

  /// Instantiate: clones a hierarchy with its components and copies serialized fields, pointing references
  /// into the original hierarchy at the clones, as Unity's serializer does.
  static class Cloner {
    internal static Object clone(Object original, Transform parent) {
      if (!Object.alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
      var go = original as GameObject ?? (original as Component)?.gameObject;
      // For an object that is neither a GameObject nor a Component, this stub makes a memberwise
      // copy. The copy keeps the original name with no "(Clone)" suffix and shares every reference
      // field with the original, whereas Unity's Instantiate copies the serialized data.
      if (go == null) return original.shallowClone();
      var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      EngineHost.building++;
      GameObject root;
      try {
        root = cloneTree(go, map);
        foreach (var pair in map.ToArray()) copyFields(pair.Key, pair.Value, map);
        root.name = go.name + "(Clone)";
        if (parent != null) root.transform.SetParent(parent, false);
        else root.moveToScene(EngineHost.targetScene());
      }
      finally { EngineHost.building--; }
      EngineHost.refresh(root);
      return (Object) map[original];
    }

    static GameObject cloneTree(GameObject original, Dictionary<object, object> map) {
      var go = new GameObject(null, false);
      map[original] = go;
      map[original.transform] = go.transform;
      foreach (var c in original.components.Skip(1)) map[c] = go.attach((Component) Activator.CreateInstance(c.GetType(), true));
      foreach (var child in original.transform.children) cloneTree(child.gameObject, map).transform.setParentRaw(go.transform);
      return go;
    }

    static readonly object skip = new object();

    static bool isEngine(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

#pragma warning disable SYSLIB0050 // FieldAttributes.NotSerialized is how [NonSerialized] shows on a field
    /// Engine types keep all their fields but [NonSerialized] ones; game types follow Unity's rule.
    static IEnumerable<FieldInfo> serializedFields(Type type) {
      for (var t = type; t != null && t != typeof(object); t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly &&
              (isEngine(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
            yield return f;
    }
#pragma warning restore SYSLIB0050

    internal static void copyFields(object from, object to, Dictionary<object, object> map) {
      foreach (var f in serializedFields(from.GetType())) {
        var v = copyValue(f.GetValue(from), map);
        if (v != skip) f.SetValue(to, v);
      }
    }

    static object copyValue(object v, Dictionary<object, object> map) {
      switch (v) {
        case null: return null;
        case Object o: return map.TryGetValue(o, out var c) ? c : o;
        case string _: return v;
        case Delegate _: return skip;
        case Array a: {
          var r = (Array) a.Clone();
          for (var i = 0; i < a.Length; i++) {
            var e = copyValue(a.GetValue(i), map);
            if (e != skip) r.SetValue(e, i);
          }
          return r;
        }
      }
      var t = v.GetType();
      if (t.IsPrimitive || t.IsEnum) return v;
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
        var r = (System.Collections.IList) Activator.CreateInstance(t);
        foreach (var e in (System.Collections.IList) v) { var ce = copyValue(e, map); r.Add(ce == skip ? null : ce); }
        return r;
      }
      if (t.IsValueType && isEngine(t)) return v;
      // Unity serializes no other .NET collection, nor a class or struct without [Serializable].
      if (t.Namespace?.StartsWith("System") == true || !t.IsDefined(typeof(SerializableAttribute), false)) return skip;
      var copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
        ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t)
        : Activator.CreateInstance(t, true);
      copyFields(v, copy, map);
      return copy;
    }
  }
}
