/*
 * Wraps one pooled dialog object as a sized floating window. The constructor borrows a binding
 * from the pool and sizes it, create fills it with text, and Dispose hands the binding back, so
 * the window must not be used after disposal.
 */
using System;
using Assets.Code.Utils;
using UnityEngine;

namespace Assets.Code.Screens.Dialog {
  public class FloatingWindow : IDisposable {
    public static readonly Vector2 DEFAULT_SIZE = new Vector2(600f, 350f);
    private readonly GameObjectPool<DialogBinding> pool;
    public GameObject gameObject => binding.gameObject;
    protected readonly DialogBinding binding;

    protected FloatingWindow(GameObjectPool<DialogBinding> pool, Vector2 size) {
      // A zero vector, which is the default of create's size parameter, means 600 by 350.
      if (size == default(Vector2))
        size = DEFAULT_SIZE;

      this.pool = pool;
      binding = pool.borrow();
      setSize(size);
    }

    public void setSize(Vector2 size) {
      var rt = gameObject.GetComponent<RectTransform>();
      rt.sizeDelta = size;
      rt.anchoredPosition = Vector3.zero;
    }

    public static FloatingWindow create(string text, GameObjectPool<DialogBinding> pool, Vector2 size = default(Vector2)) {
      var window = new FloatingWindow(pool, size);
      window.binding.setupForFloatingWindow(text);
      return window;
    }

    public void Dispose() {
      pool.release(binding);
    }
  }
}
