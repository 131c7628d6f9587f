/*
 * Analytics settings, and a reporter that converts each event into Google Analytics hits and
 * Firebase events. Report does not send hits; it queues them as actions, which a timer sends every
 * dispatchIntervalSeconds, or which are sent at once when an event is reported as immediate.
 */
using System;
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Analytics {
  public class LORVARELAnalyticsSettings {
    public static readonly LORVARELAnalyticsSettings instance =
      new LORVARELAnalyticsSettings("GA_TRACKING_ID_PLACEHOLDER", dispatchIntervalSeconds: 5);

    public readonly string gaTrackingId;
    /// <summary>How often the queued hits are sent.</summary>
    public readonly float dispatchIntervalSeconds;

    public LORVARELAnalyticsSettings(string gaTrackingId, float dispatchIntervalSeconds) {
      this.gaTrackingId = gaTrackingId;
      this.dispatchIntervalSeconds = dispatchIntervalSeconds;
    }
  }

  /// <summary>
  /// Sends each event to Google Analytics as the hits it converts to, and to Firebase. Hits wait in
  /// a queue that is sent every few seconds, or at once with an immediate event.
  /// </summary>
  public class LORVARELAnalyticsReal : LORVARELAnalytics {
    readonly GAClient gaClient;
    readonly FirebaseAnalytics firebaseAnalytics;
    readonly List<Action> queue = new List<Action>();

    public LORVARELAnalyticsReal(GAClient gaClient, FirebaseAnalytics firebaseAnalytics, LORVARELAnalyticsSettings settings) {
      this.gaClient = gaClient;
      this.firebaseAnalytics = firebaseAnalytics;
      // Set up at construction; it flushes the queue on every tick.
      ASync.EveryXSeconds(settings.dispatchIntervalSeconds, () => {
        dispatch();
        return true;
      });
    }

    public void report(IAnalyticsEvent data, bool immediate = false) {
      // An event can match several of these interfaces and then queues hits for each one; an event
      // that matches none queues nothing. For a single GA event or app view, toGA runs at
      // dispatch, while the lists are converted now.
      foreach (var e in F.opt(data as IConvertableToGAEvent)) queue.Add(() => gaClient.send(e.toGA()));
      foreach (var es in F.opt(data as IConvertableToGAEvents)) foreach (var ga in es.toGA()) queue.Add(() => gaClient.send(ga));
      foreach (var ts in F.opt(data as IConvertableToGATimings)) foreach (var ga in ts.toGA()) queue.Add(() => gaClient.send(ga));
      foreach (var v in F.opt(data as IConvertableToGAAppView)) queue.Add(() => gaClient.send(v.toGA()));
      foreach (var f in F.opt(data as IFirebaseEvent)) queue.Add(() => firebaseAnalytics.logEvent(f.eventName, f.firebaseParams()));
      if (immediate) dispatch();
    }

    void dispatch() {
      // Copying before clearing means hits queued while sending wait for the next dispatch,
      // instead of changing the list being walked.
      var hits = queue.ToArray();
      queue.Clear();
      foreach (var hit in hits) hit();
    }
  }
}
