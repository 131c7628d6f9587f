// Stand-in for Smooth.Foundations' Smooth.Pools.Pool: reuses released values, making new ones when none is free.
using System;
using System.Collections.Generic;

namespace Smooth.Pools {
  public class Pool<T> {
    readonly Stack<T> values = new Stack<T>();
    readonly Func<T> create;
    readonly Action<T> reset;

    public Pool(Func<T> create, Action<T> reset) {
      this.create = create;
      this.reset = reset;
    }

    public T Borrow() => values.Count > 0 ? values.Pop() : create();

    public void Release(T value) {
      reset(value);
      values.Push(value);
    }
  }
}
