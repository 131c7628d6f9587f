/*
 * Unity side of the Inneractive Android plugin. The static bridge reaches the Java class by
 * package name and converts optional targeting values into Java-friendly objects. The listener
 * proxies receive Java callbacks by method name and raise the matching C# events.
 * InneractiveBanner asks the bridge's Java factory for a banner object.
 */
using System;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>The Java side of the Inneractive SDK binding.</summary>
  public static class InneractiveBridge {
    /// <summary>
    /// Java classes and listener interfaces are named by appending to this prefix, so it must match
    /// the plugin's package.
    /// </summary>
    const string PACKAGE = "com.beltelor.lorvarelgame.inneractive.";

    public enum ErrorCode { CONNECTION_ERROR, CONNECTION_TIMEOUT, NO_FILL, SERVER_INVALID_RESPONSE, UNKNOWN_ERROR }

    /// <summary>
    /// Built once, when the static class is first used.
    /// </summary>
    public static readonly AndroidJavaClass klass = new AndroidJavaClass(PACKAGE + "InneractiveBridge");

    /// <summary>A Java Integer, or null for None.</summary>
    public static object ageToJava(Option<int> age) => age.isSome ? age.get : null;

    /// <summary>The gender's name, or null for None.</summary>
    public static object toJava(Option<InneractiveCfg.Gender> gender) => gender.isSome ? gender.get.ToString() : null;

    /// <summary>
    /// Sent as the enum's integer value.
    /// </summary>
    public static void setLogLevel(AndroidLogLevel level) => klass.CallStatic("setLogLevel", (int) level);
    public static void init() => klass.CallStatic("init");
    public static void setVideoTestMode(bool testMode) => klass.CallStatic("setVideoTestMode", testMode);

    internal static string listenerInterface(string name) => PACKAGE + name;
  }

  /// <summary>Turns the calls of a Java ad listener into events.</summary>
  public class InneractiveBaseAdListener : AndroidJavaProxy {
    public event Action onLoaded, onDefaultLoaded, onClick, onAdWillOpenExternalApp, onInternalBrowserDismissed;
    public event Action<InneractiveBridge.ErrorCode> onFailure;

    /// <summary>
    /// Each listener subclass passes only its short interface name; the package prefix is added
    /// here.
    /// </summary>
    protected InneractiveBaseAdListener(string javaInterface) : base(InneractiveBridge.listenerInterface(javaInterface)) {}

    /// <summary>
    /// Every Java callback lands here, and Java gets null back for every call.
    /// </summary>
    public override AndroidJavaObject Invoke(string methodName, object[] args) {
      raise(methodName, args);
      return null;
    }

    /// <summary>
    /// A method name that matches no case falls through every case and is ignored.
    /// </summary>
    protected virtual void raise(string methodName, object[] args) {
      switch (methodName) {
        // The cases compare against nameof each event, so every C# event must keep the exact name
        // of its Java callback.
        case nameof(onLoaded): onLoaded?.Invoke(); break;
        case nameof(onDefaultLoaded): onDefaultLoaded?.Invoke(); break;
        case nameof(onClick): onClick?.Invoke(); break;
        case nameof(onAdWillOpenExternalApp): onAdWillOpenExternalApp?.Invoke(); break;
        case nameof(onInternalBrowserDismissed): onInternalBrowserDismissed?.Invoke(); break;
        // The first argument is the error code's name as a string. Enum.Parse matches it against
        // ErrorCode by exact name and throws on an unknown one.
        case nameof(onFailure): onFailure?.Invoke(Enum.Parse<InneractiveBridge.ErrorCode>((string) args[0])); break;
      }
    }
  }

  public class InneractiveBannerAdListener : InneractiveBaseAdListener {
    public event Action onCollapsed, onExpanded, onResized;

    public InneractiveBannerAdListener() : base("BannerAdListener") {}

    /// <summary>
    /// Banner-only callbacks are checked first; any other name goes to the base, which handles the
    /// shared ones.
    /// </summary>
    protected override void raise(string methodName, object[] args) {
      switch (methodName) {
        case nameof(onCollapsed): onCollapsed?.Invoke(); break;
        case nameof(onExpanded): onExpanded?.Invoke(); break;
        case nameof(onResized): onResized?.Invoke(); break;
        default: base.raise(methodName, args); break;
      }
    }
  }

  public class InneractiveInterstitialAdListener : InneractiveBaseAdListener {
    public event Action onShow, onDismiss, onVideoCompleted;

    public InneractiveInterstitialAdListener() : base("InterstitialAdListener") {}

    /// <summary>
    /// Same dispatch as the banner listener, for the interstitial's show, dismiss and
    /// video-completed callbacks.
    /// </summary>
    protected override void raise(string methodName, object[] args) {
      switch (methodName) {
        case nameof(onShow): onShow?.Invoke(); break;
        case nameof(onDismiss): onDismiss?.Invoke(); break;
        case nameof(onVideoCompleted): onVideoCompleted?.Invoke(); break;
        default: base.raise(methodName, args); break;
      }
    }
  }

  /// <summary>A banner made by the bridge's static "createBanner" factory.</summary>
  public class InneractiveBanner : StandardBanner {
    /// <summary>
    /// Arguments go to createBanner in this order; age, gender, zip code and keywords become null
    /// when they are None.
    /// </summary>
    public InneractiveBanner(
      string appId, bool isTop, InneractiveBannerAdListener listener, int refreshIntervalSeconds,
      Option<int> age, Option<InneractiveCfg.Gender> gender, Option<string> zipCode, Option<string> keywords
    ) : base(Droid.csjo(
      InneractiveBridge.klass, "createBanner",
      appId, isTop, listener, refreshIntervalSeconds, InneractiveBridge.ageToJava(age), InneractiveBridge.toJava(gender),
      Option.getOrNull(zipCode), Option.getOrNull(keywords)
    )) {}
  }
}
