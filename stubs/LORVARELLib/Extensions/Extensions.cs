// Stand-in for the maker's general library: extension methods on the engine's and the language's types.
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class ObjectExts {
    /// <summary>Runs <paramref name="f"/> on the value and gives the value back.</summary>
    public static A tap<A>(this A a, Act<A> f) {
      f(a);
      return a;
    }

    public static B mapVal<A, B>(this A a, Fn<A, B> f) => f(a);

    public static IEnumerable<A> Yield<A>(this A a) {
      yield return a;
    }

    public static Caster cast(this object o) => new Caster(o);

    public struct Caster {
      readonly object o;
      public Caster(object o) { this.o = o; }

      /// <summary>Throws InvalidCastException when the value is not a <typeparamref name="B"/>.</summary>
      public B to<B>() => (B) o;
    }
  }

  public static class CollectionExts {
    public static B[] map<A, B>(this A[] arr, Fn<A, B> f) => arr.Select(a => f(a)).ToArray();
    public static bool nonEmpty<A>(this List<A> list) => list.Count != 0;

    /// <summary>The first result that is there.</summary>
    public static Option<B> collectFirst<A, B>(this IEnumerable<A> items, Fn<A, Option<B>> f) {
      foreach (var a in items) {
        var b = f(a);
        if (b.isSome) return b;
      }
      return Option<B>.None;
    }
  }

  public static class DictionaryExts {
    public static Option<V> get<K, V>(this IDictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var v) ? F.some(v) : Option<V>.None;

    public static IDictionary<K, V> addAnd<K, V>(this IDictionary<K, V> dict, K key, V value) {
      dict.Add(key, value);
      return dict;
    }

    /// <summary>Adds only a value that is there.</summary>
    public static IDictionary<K, V> addOptAnd<K, V>(this IDictionary<K, V> dict, K key, Option<V> value) {
      foreach (var v in value) dict.Add(key, v);
      return dict;
    }
  }

  /// <summary>Holds no member that the game calls.</summary>
  public static class EnumExts {}

  public static class StringExts {
    public static string trimTo(this string s, int length) => s.Length > length ? s.Substring(0, length) : s;

    public static Either<string, int> parseInt(this string s) =>
      int.TryParse(s, out var i) ? new Either<string, int>(i) : new Either<string, int>($"Can't parse '{s}' as int");
  }

  public static class RandomExts {
    public static float nextFloat(this System.Random random, float from, float to) =>
      from + (float) random.NextDouble() * (to - from);
  }

  public static class SubscribeExts {
    /// <summary>Subscribes until <paramref name="owner"/> is destroyed.</summary>
    public static ISubscription subscribeWhileAlive<A>(this IObservable<A> o, Component owner, Act<A> onEvent) =>
      o.subscribe((a, sub) => {
        if (owner) onEvent(a);
        else sub.unsubscribe();
      });
  }

  public static class UnityExts {
    public static T EnsureComponent<T>(this GameObject go) where T : Component {
      var c = go.GetComponent<T>();
      return c ? c : go.AddComponent<T>();
    }

    /// <summary>The clicks on the object.</summary>
    public static IObservable<Unit> uiClick(this GameObject go) => go.EnsureComponent<UIClickForwarder>().onClick;
    public static IObservable<Unit> uiClick(this Component c) => c.gameObject.uiClick();

    /// <summary>Instantiates, optionally placed and parented.</summary>
    public static A clone<A>(
      this A prefab, Vector3? position = null, Quaternion? rotation = null, Transform parent = null
    ) where A : Object {
      var a = Object.Instantiate(prefab, parent);
      var t = a is GameObject go ? go.transform : (a as Component)?.transform;
      if (t) {
        if (position.HasValue) t.position = position.Value;
        if (rotation.HasValue) t.rotation = rotation.Value;
      }
      return a;
    }

    public static void setLayerRecursively(this GameObject go, int layer) {
      go.layer = layer;
      foreach (Transform child in go.transform) child.gameObject.setLayerRecursively(layer);
    }

    /// <summary>The objects of the scene with a <typeparamref name="A"/>, inactive ones included.</summary>
    public static List<A> findObjectsOfTypeAll<A>(this Scene scene) where A : Component =>
      scene.GetRootGameObjects().SelectMany(go => go.GetComponentsInChildren<A>(true)).ToList();

    public static Vector3 with3(
      this Vector3 v, Option<float> x = default, Option<float> y = default, Option<float> z = default
    ) => new Vector3(x.getOrElse(v.x), y.getOrElse(v.y), z.getOrElse(v.z));

    public static Vector2 withY(this Vector2 v, float y) => new Vector2(v.x, y);

    public static void applyAlpha(this Graphic g, float alpha) {
      var c = g.color;
      c.a = alpha;
      g.color = c;
    }
  }
}
