// Stand-in for DOTween's tweens (DG.Tweening): Tween, Tweener and Sequence, moved over the frames with their eases.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
  public abstract class Tween {
    internal float duration, position;
    internal bool playing = true, backwards, autoKill = true, completed, killed;
    internal Sequence parent;
    internal Ease ease = Ease.OutQuad;
    internal TweenCallback onComplete;

    protected Tween(float duration) {
      this.duration = duration;
      DOTweenComponent.add(this);
    }

    /// <summary>Sets the values for this time, from 0 to duration.</summary>
    internal abstract void render(float at);

    internal void goTo(float at) {
      position = Mathf.Clamp(at, 0, duration);
      render(position);
      if (!backwards && position >= duration && !completed) {
        completed = true;
        onComplete?.Invoke();
      }
    }

    internal void step(float deltaTime) {
      goTo(position + (backwards ? -deltaTime : deltaTime));
      if (backwards ? position <= 0 : completed) {
        playing = false;
        if (!backwards && autoKill) killed = true;
      }
    }

    internal virtual void rewind() {
      completed = false;
      position = 0;
    }

    internal void playBackwards() {
      if (killed) return;
      backwards = true;
      playing = true;
    }

    /// <summary>
    /// includeDelay is ignored, as tweens in this stub have no delay; in DOTween, true replays the
    /// tween's delay.
    /// </summary>
    public void Restart(bool includeDelay = true) {
      if (killed) return;
      rewind();
      backwards = false;
      playing = true;
    }

    /// <summary>
    /// Any ease besides these four falls back to OutQuad in this stub, while DOTween computes each
    /// of its eases.
    /// </summary>
    internal static float eased(Ease ease, float t) {
      switch (ease) {
        case Ease.Linear: return t;
        case Ease.InQuad: return t * t;
        case Ease.InQuint: return t * t * t * t * t;
        case Ease.OutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
        default: return -t * (t - 2); // OutQuad, DOTween's default ease
      }
    }
  }

  public abstract class Tweener : Tween {
    protected Tweener(float duration) : base(duration) { }

    /// <summary>Plays from the given end value to the current one, and jumps to it at once.</summary>
    public abstract Tweener From();

    public abstract Tweener ChangeStartValue(object newStartValue);
  }

  /// <summary>
  /// Holds tweens and callbacks at their times; its own time runs linearly and drives them.
  /// </summary>
  public sealed class Sequence : Tween {
    class Item {
      public float at;
      public Tween tween;
      public TweenCallback callback;
      public bool fired;
    }

    readonly List<Item> items = new List<Item>();

    internal Sequence() : base(0) { }

    public Sequence Append(Tween t) => Insert(duration, t);

    public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);

    public Sequence AppendInterval(float interval) {
      duration += interval;
      return this;
    }

    public Sequence Insert(float atPosition, Tween t) {
      t.parent = this;
      items.Add(new Item { at = atPosition, tween = t });
      duration = Mathf.Max(duration, atPosition + t.duration);
      return this;
    }

    public Sequence InsertCallback(float atPosition, TweenCallback callback) {
      items.Add(new Item { at = atPosition, callback = callback });
      duration = Mathf.Max(duration, atPosition);
      return this;
    }

    internal override void render(float at) {
      foreach (var item in items.ToArray()) {
        if (at < item.at) continue;
        if (item.tween != null) {
          if (!item.tween.completed) item.tween.goTo(at - item.at);
        }
        else if (!item.fired) {
          item.fired = true;
          item.callback();
        }
      }
    }

    internal override void rewind() {
      for (var i = items.Count - 1; i >= 0; i--) {
        items[i].fired = false;
        items[i].tween?.rewind();
      }
      base.rewind();
    }
  }
}
