// Stand-in for DOTween's TweenerCore (DG.Tweening.Core): the tweener that moves one value of a target.
using System;
using UnityEngine;

namespace DG.Tweening.Core {
  /// <summary>
  /// Moves one value from its start, read from the target when the tween first runs unless set
  /// before, to its end.
  /// </summary>
  sealed class TweenerCore<T> : Tweener {
    readonly Func<T> getter;
    readonly Action<T> setter;
    readonly Func<T, T, float, T> interpolate;
    T start, end;
    bool startSet;

    internal TweenerCore(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> interpolate)
      : base(duration) {
      this.getter = getter;
      this.setter = setter;
      this.end = end;
      this.interpolate = interpolate;
    }

    internal override void render(float at) {
      if (!startSet) {
        start = getter();
        startSet = true;
      }
      setter(interpolate(start, end, eased(ease, duration > 0 ? at / duration : 1)));
    }

    internal override void rewind() {
      base.rewind();
      if (startSet) render(0);
    }

    public override Tweener From() {
      start = end;
      end = getter();
      startSet = true;
      setter(start);
      return this;
    }

    public override Tweener ChangeStartValue(object newStartValue) {
      start = (T) newStartValue;
      startSet = true;
      return this;
    }

    internal static Vector3 lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

    internal static Color lerp(Color a, Color b, float t) =>
      new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
  }
}
