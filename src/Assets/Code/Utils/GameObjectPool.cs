using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Reuses objects instead of creating new ones. A borrowed object is active; a released one waits
  /// until it is borrowed again, inactive if <c>preRelease</c> makes it so.
  /// </summary>
  /// <typeparam name="A">a GameObject or one of its components</typeparam>
  public class GameObjectPool<A> where A : Object {
    readonly Stack<A> free = new Stack<A>();
    readonly Fn<A> create;
    readonly Act<A> preBorrow, preRelease;
    readonly Option<Transform> holder;

    /// <param name="dontDestroyOnLoad">
    /// released objects wait under a holder named <paramref name="name"/> that outlives scene
    /// loads; otherwise they wait where they are
    /// </param>
    public GameObjectPool(
      string name, Fn<A> create, Act<A> preBorrow = null, Act<A> preRelease = null, bool dontDestroyOnLoad = false
    ) {
      this.create = create;
      this.preBorrow = preBorrow ?? (_ => {});
      this.preRelease = preRelease ?? (_ => {});
      if (dontDestroyOnLoad) {
        var go = new GameObject(name);
        Object.DontDestroyOnLoad(go);
        holder = F.some(go.transform);
      }
    }

    public A borrow() {
      var a = free.Count > 0 ? free.Pop() : create();
      preBorrow(a);
      gameObjectOf(a).SetActive(true);
      return a;
    }

    public void release(A a) {
      preRelease(a);
      foreach (var h in holder) gameObjectOf(a).transform.SetParent(h, false);
      free.Push(a);
    }

    static GameObject gameObjectOf(A a) => a as GameObject ?? ((Component) (Object) a).gameObject;
  }
}
