// Stand-in for the maker's general library: its Android bindings, over the engine's Java bridge.
using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android {
  public static class Droid {
    /// <summary>Calls a static Java method that gives an object.</summary>
    public static AndroidJavaObject csjo(AndroidJavaClass klass, string method, params object[] args) =>
      klass.CallStatic<AndroidJavaObject>(method, args);
  }

  /// <summary>android.util.Log's levels.</summary>
  public enum AndroidLogLevel { VERBOSE = 2, DEBUG = 3, INFO = 4, WARN = 5, ERROR = 6, ASSERT = 7 }

  public static class AndroidLogLevels {
    public static readonly IEnumerable<AndroidLogLevel> levels = new[] {
      AndroidLogLevel.VERBOSE, AndroidLogLevel.DEBUG, AndroidLogLevel.INFO,
      AndroidLogLevel.WARN, AndroidLogLevel.ERROR, AndroidLogLevel.ASSERT
    };
  }
}

namespace com.beltelor.LORVARELLib.Android.Ads {
  /// <summary>An interstitial made by Java, driven through its load and show methods.</summary>
  public class StandardInterstitial {
    protected readonly AndroidJavaObject java;
    public StandardInterstitial(AndroidJavaObject java) { this.java = java; }

    public void load() => java.Call("load");
    public void show() => java.Call("show");
  }

  /// <summary>A banner made by Java, driven through its load, show and hide methods.</summary>
  public class StandardBanner {
    protected readonly AndroidJavaObject java;
    public StandardBanner(AndroidJavaObject java) { this.java = java; }

    public void load() => java.Call("load");
    public void show() => java.Call("show");
    public void hide() => java.Call("hide");
  }
}
