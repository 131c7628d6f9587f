// Stand-in for DOTween (DG.Tweening): the DOTween entry points, eases, and the hidden object that advances tweens.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening {
  public delegate void TweenCallback();

  public enum Ease { Linear, InQuad, OutQuad, InQuint, OutBack }

  public enum PathType { CatmullRom }

  public static class DOTween {
    public static Sequence Sequence() => new Sequence();

    public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
      new TweenerCore<Vector3>(getter, setter, endValue, duration, TweenerCore<Vector3>.lerp);
  }

  /// <summary>
  /// Lives on the hidden "[DOTween]" object, kept across scene loads, and advances every running
  /// top-level tween by the frame's scaled time. A new one is made after the old one is destroyed,
  /// and the tweens of the old one go with it.
  /// </summary>
  class DOTweenComponent : MonoBehaviour {
    static DOTweenComponent instance;
    readonly List<Tween> tweens = new List<Tween>();

    internal static void add(Tween tween) {
      if (instance == null) {
        var go = new GameObject("[DOTween]");
        Object.DontDestroyOnLoad(go);
        instance = go.AddComponent<DOTweenComponent>();
      }
      instance.tweens.Add(tween);
    }

    void Update() {
      // Killed tweens and tweens taken into a sequence leave the list.
      tweens.RemoveAll(t => t.killed || t.parent != null);
      foreach (var t in tweens.ToArray())
        if (t.playing && !t.killed) t.step(Time.deltaTime);
    }
  }
}
