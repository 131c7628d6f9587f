// Stand-in for the maker's general library: coroutines and delays on the engine's loop.
using System;
using System.Collections;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  /// <summary>Which clock a delay counts in.</summary>
  public enum TimeScale { Unity }

  public static class ASync {
    static ASyncBehaviour _behaviour;

    /// <summary>A hidden object that lives across scenes and runs the library's coroutines.</summary>
    static ASyncBehaviour behaviour {
      get {
        if (_behaviour == null) {
          var go = new GameObject("ASync");
          UnityEngine.Object.DontDestroyOnLoad(go);
          _behaviour = go.AddComponent<ASyncBehaviour>();
        }
        return _behaviour;
      }
    }

    public static Coroutine StartCoroutine(IEnumerator coroutine) => behaviour.StartCoroutine(coroutine);

    /// <summary>Runs <paramref name="act"/> after <paramref name="seconds"/> of game time, on <paramref name="behaviour"/> if given.</summary>
    public static Coroutine WithDelay(
      float seconds, Action act, MonoBehaviour behaviour = null, TimeScale timeScale = TimeScale.Unity
    ) => (behaviour ? behaviour : ASync.behaviour).StartCoroutine(delayed(seconds, act));

    static IEnumerator delayed(float seconds, Action act) {
      yield return new WaitForSeconds(seconds);
      act();
    }

    /// <summary>Calls <paramref name="f"/> on every frame, starting now, until it returns false.</summary>
    public static Coroutine EveryFrame(Fn<bool> f) => behaviour.StartCoroutine(everyFrame(f));

    static IEnumerator everyFrame(Fn<bool> f) {
      while (f()) yield return null;
    }

    /// <summary>Calls <paramref name="f"/> every <paramref name="seconds"/> until it returns false.</summary>
    public static Coroutine EveryXSeconds(float seconds, Fn<bool> f) => behaviour.StartCoroutine(everyXSeconds(seconds, f));

    /// <summary>The same, skipping the times when <paramref name="go"/> is inactive; stops when it is destroyed.</summary>
    public static Coroutine EveryXSeconds(float seconds, GameObject go, Fn<bool> f) =>
      EveryXSeconds(seconds, () => go && (!go.activeInHierarchy || f()));

    static IEnumerator everyXSeconds(float seconds, Fn<bool> f) {
      do yield return new WaitForSeconds(seconds);
      while (f());
    }
  }

  /// <summary>Runs coroutines for ASync.</summary>
  public class ASyncBehaviour : MonoBehaviour {}
}
