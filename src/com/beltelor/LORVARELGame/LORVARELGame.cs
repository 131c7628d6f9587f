/*
 * Sets up the game's analytics and in-app purchase services, and ties reactive values to Unity's
 * audio and UI input. The constructor builds the real analytics client from its dependencies and
 * can wrap it so that each event is logged before being forwarded. That analytics object is then
 * passed to the purchase service. When a timing is given, each of the two steps is measured in its
 * own scope. The static methods subscribe to values: sound pauses while a value is true, and the
 * current event system is off while a BlockUI is held.
 */
using System.Collections.Immutable;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELGame {
  /// <summary>UI input is blocked, with or without a spinner showing that something loads.</summary>
  public class BlockUI {
    public readonly bool showSpinner;
    public BlockUI(bool showSpinner) { this.showSpinner = showSpinner; }
    public override string ToString() => $"{nameof(BlockUI)}[{nameof(showSpinner)}={showSpinner}]";
  }

  /// <summary>The framework's services for the game: purchases and analytics.</summary>
  public class LORVARELGame {
    /// <summary>Ad networks log their SDK events while this is on.</summary>
    public static readonly PrefVal<bool> adNetworkLogging =
      PrefVal.player.boolean("LORVARELGame_adNetworkLogging", false, true);

    /// <summary>The version of the game's build.</summary>
    public static string appVersion => typeof(LORVARELGame).Assembly.GetName().Version.ToString();

    /// <summary>
    /// Holds the three services that the real analytics client is built from.
    /// </summary>
    public class AnalyticsDependencies {
      public readonly GAClient gaClient;
      public readonly FirebaseAnalytics firebaseAnalytics;
      public readonly LORVARELAnalyticsSettings settings;

      public AnalyticsDependencies(GAClient gaClient, FirebaseAnalytics firebaseAnalytics, LORVARELAnalyticsSettings settings) {
        this.gaClient = gaClient;
        this.firebaseAnalytics = firebaseAnalytics;
        this.settings = settings;
      }
    }

    public readonly ITLPIAB iab;
    public readonly LORVARELAnalytics analytics;

    /// <param name="logAnalytics">Logs each reported event.</param>
    public LORVARELGame(
      bool logAnalytics, Future<LORVARELConfig> config, IABInitData iabInitData,
      AnalyticsDependencies analyticsDependencies, ImmutableArray<string> skus, Option<ITiming> timing
    ) {
      // Iterating the Option runs the body only when a timing is present; each openScope is closed
      // once its step is done.
      foreach (var t in timing) t.openScope("analytics");
      var real = new LORVARELAnalyticsReal(
        analyticsDependencies.gaClient, analyticsDependencies.firebaseAnalytics, analyticsDependencies.settings
      );
      // With logAnalytics on, events pass through the logging wrapper first and still reach the
      // real client.
      analytics = logAnalytics ? new LoggingAnalytics(real) : real;
      foreach (var t in timing) t.closeScope();

      foreach (var t in timing) t.openScope("iab");
      // Analytics must be built before this line, since the purchase service receives it.
      iab = new TLPIAB(iabInitData, skus, analytics);
      foreach (var t in timing) t.closeScope();
    }

    /// <summary>
    /// Logs the event name, then forwards the event and its immediate flag unchanged.
    /// </summary>
    class LoggingAnalytics : LORVARELAnalytics {
      readonly LORVARELAnalytics backing;
      public LoggingAnalytics(LORVARELAnalytics backing) { this.backing = backing; }

      public void report(IAnalyticsEvent data, bool immediate = false) {
        Log.info($"[{nameof(LORVARELAnalytics)}] {data.eventName}");
        backing.report(data, immediate);
      }
    }

    /// <summary>Called once, when the game starts.</summary>
    public static void gameStart() {
      // Runs on each show of the debug console, registering the toggle for the logging preference.
      DConsole.instance.onShow += dc =>
        dc.registrarFor(nameof(LORVARELGame)).registerToggle("ad network logging", adNetworkLogging);
    }

    /// <summary>Game sound is paused while the value is true.</summary>
    public static void disableGameSound(IRxVal<bool> disabled) =>
      disabled.subscribe(b => AudioListener.pause = b);

    /// <summary>The UI takes no input while the value holds a BlockUI.</summary>
    public static void disableUIInput(IRxVal<Option<BlockUI>> block) =>
      block.subscribe(b => {
        var eventSystem = EventSystem.current;
        // The Unity null check skips a missing event system; input is enabled only when the Option
        // is empty, whatever showSpinner says.
        if (eventSystem) eventSystem.enabled = b.isEmpty;
      });
  }
}
