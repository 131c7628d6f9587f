// Stand-in for DOTween's settings and shortcut extensions (DG.Tweening, with the UI module's DOFade).
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
  public static class TweenSettingsExtensions {
    public static T SetEase<T>(this T t, Ease ease) where T : Tween {
      t.ease = ease;
      return t;
    }

    public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween {
      t.autoKill = autoKillOnCompletion;
      return t;
    }

    public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
      t.onComplete = action;
      return t;
    }

    public static T Play<T>(this T t) where T : Tween {
      if (!t.killed) t.playing = true;
      return t;
    }

    public static T Pause<T>(this T t) where T : Tween {
      t.playing = false;
      return t;
    }
  }

  public static class ShortcutExtensions {
    static Tweener vector(System.Func<Vector3> getter, System.Action<Vector3> setter, Vector3 endValue, float duration) =>
      new TweenerCore<Vector3>(getter, setter, endValue, duration, TweenerCore<Vector3>.lerp);

    public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
      vector(() => target.position, v => target.position = v, endValue, duration);

    public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
      vector(() => target.localPosition, v => target.localPosition = v, endValue, duration);

    /// <summary>Moves only x; y and z stay as they are.</summary>
    public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
      vector(() => target.localPosition, v => {
        var p = target.localPosition;
        p.x = v.x;
        target.localPosition = p;
      }, new Vector3(endValue, 0, 0), duration);

    public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
      vector(() => target.localScale, v => target.localScale = v, endValue, duration);

    public static Tweener DOScale(this Transform target, float endValue, float duration) =>
      target.DOScale(new Vector3(endValue, endValue, endValue), duration);

    /// <summary>Moves the position through the waypoints on a Catmull-Rom curve that starts where it is.</summary>
    public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType) =>
      new TweenerCore<Vector3>(
        () => target.position, v => target.position = v, path[path.Length - 1], duration,
        (start, end, t) => catmullRom(start, path, t)
      );

    /// <summary>
    /// DOPath ignores its pathType in this stub and always follows this curve, unlike DOTween,
    /// where PathType.Linear gives straight segments between waypoints.
    /// </summary>
    static Vector3 catmullRom(Vector3 start, Vector3[] waypoints, float t) {
      var n = waypoints.Length;
      // Point 0 is the start, point i the waypoint i - 1; the ends repeat past the last.
      Vector3 at(int i) => i <= 0 ? start : waypoints[System.Math.Min(i, n) - 1];
      var u = Mathf.Clamp01(t) * n;
      var s = System.Math.Min((int) u, n - 1);
      var f = u - s;
      Vector3 p0 = at(s - 1), p1 = at(s), p2 = at(s + 1), p3 = at(s + 2);
      return (p1 * 2 + (p2 - p0) * f + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * (f * f)
        + (p1 * 3 - p0 - p2 * 3 + p3) * (f * f * f)) * 0.5f;
    }

    /// <summary>Fades only the alpha of the graphic's color.</summary>
    public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
      new TweenerCore<Color>(() => target.color, c => {
        var color = target.color;
        color.a = c.a;
        target.color = color;
      }, new Color(0, 0, 0, endValue), duration, TweenerCore<Color>.lerp);
  }
}
