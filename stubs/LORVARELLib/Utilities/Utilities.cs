// Stand-in for the maker's general library: enum listing, timing scopes, scene references and the app's platform.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Utilities {
  public static class EnumUtils {
    public static IEnumerable<E> GetValues<E>() => Enum.GetValues(typeof(E)).Cast<E>();
  }

  /// <summary>Measures nested scopes.</summary>
  public interface ITiming {
    void openScope(string scope);
    /// <summary>Closes the innermost open scope.</summary>
    void closeScope();
  }

  /// <summary>Gives each closed scope, with how long it was open, to a callback.</summary>
  public class Timing : ITiming {
    public struct Data {
      public readonly string scope;
      public readonly Duration duration;

      public Data(string scope, Duration duration) {
        this.scope = scope;
        this.duration = duration;
      }

      public string durationStr => duration.ToString();
    }

    readonly Act<Data> onClose;
    readonly Stack<(string scope, long startMs)> scopes = new Stack<(string, long)>();
    readonly Stopwatch clock = Stopwatch.StartNew();

    public Timing(Act<Data> onClose) { this.onClose = onClose; }

    public void openScope(string scope) => scopes.Push((scope, clock.ElapsedMilliseconds));

    public void closeScope() {
      var (scope, startMs) = scopes.Pop();
      onClose(new Data(scope, new Duration((int) (clock.ElapsedMilliseconds - startMs))));
    }
  }

  /// <summary>A scene named in data, loaded at run time.</summary>
  [Serializable]
  public class RuntimeSceneRef {
    public string sceneName;
  }

  public enum AppTargetPlatform { Android, iOS }

  public static class AppUtils {
    public static AppTargetPlatform targetPlatform =>
      Application.platform == RuntimePlatform.IPhonePlayer ? AppTargetPlatform.iOS : AppTargetPlatform.Android;
  }
}
