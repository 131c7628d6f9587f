// Stand-in for the Unity engine's coroutines (Coroutine, yield instructions, AsyncOperation) and Time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class YieldInstruction { }

  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  public class AsyncOperation : YieldInstruction {
    public bool isDone { get; internal set; }
    public float progress { get; internal set; }
  }

  /// A running coroutine: a stack of IEnumerators (nested ones run inside their caller) and what it waits for.
  public sealed class Coroutine : YieldInstruction {
    internal readonly MonoBehaviour owner;
    readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    Func<bool> waitUntil;
    internal bool done;
    /// The frame it last ran in: a coroutine resumes at most once a frame, after Update.
    internal int frame;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
      this.owner = owner;
      stack.Push(routine);
    }

    internal void tick() {
      frame = Time.frameCount;
      if (waitUntil != null && !waitUntil()) return;
      waitUntil = null;
      while (!done && stack.Count > 0) {
        var e = stack.Peek();
        bool more;
        try { more = e.MoveNext(); }
        catch (Exception ex) { Debug.LogException(ex); done = true; return; }
        if (!more) { stack.Pop(); continue; }
        switch (e.Current) {
          case IEnumerator nested: stack.Push(nested); continue;
          case WaitForSeconds w: { var until = Time.time + w.seconds; waitUntil = () => Time.time >= until; return; }
          case Coroutine c: waitUntil = () => c.done; return;
          case AsyncOperation op: waitUntil = () => op.isDone; return;
          default: return;
        }
      }
      done = true;
    }
  }

  public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float unscaledTime { get; internal set; }
    /// <summary>
    /// Moves by the host's fixed frame time, not by wall-clock time as in Unity.
    /// </summary>
    public static float realtimeSinceStartup { get; internal set; }
    public static float fixedTime { get; internal set; }
    public static int frameCount { get; internal set; }
    public static float fixedDeltaTime { get; set; } = .02f;
    public static float timeScale { get; set; } = 1;

    internal static void reset() {
      time = deltaTime = unscaledTime = realtimeSinceStartup = fixedTime = 0;
      frameCount = 0;
      fixedDeltaTime = .02f;
      timeScale = 1;
    }
  }
}
