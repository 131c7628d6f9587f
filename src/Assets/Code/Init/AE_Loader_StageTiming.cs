/*
 * Holds one loader stage's name with its stage and total durations, and reports the same values to
 * Google Analytics and Firebase. It is built once through the constructor, and its read-only
 * fields feed the event, timing and Firebase conversions below, which all share the event name
 * "loader_timing".
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;

namespace Assets.Code.Init {
  public class AE_Loader_StageTiming : IConvertableToGAEvent, IConvertableToGATimings, IFirebaseEvent {
    public readonly string stageName;
    public readonly Duration elapsedStage;
    public readonly Duration elapsedTotal;

    public string eventName { get { return "loader_timing"; } }

    public AE_Loader_StageTiming(string stageName, Duration elapsedStage, Duration elapsedTotal) {
      this.stageName = stageName;
      this.elapsedStage = elapsedStage;
      this.elapsedTotal = elapsedTotal;
    }

    /// <summary>
    /// The analytics event carries only the event name and the stage name; the durations go out
    /// through the timings below.
    /// </summary>
    GAEvent IConvertableToGAEvent.toGA() =>
      new GAEvent(
        eventName,
        null,
        stageName,
        null,
        null,
        null,
        Option<GAReferrer>.None
      );

    /// <summary>
    /// Sends two timings under one event name, told apart by "total" and "stage". For example,
    /// elapsedTotal 1200 ms and elapsedStage 300 ms send 1200 and 300.
    /// </summary>
    IEnumerable<GATiming> IConvertableToGATimings.toGA() =>
      new[] {
        new GATiming(
          eventName,
          "total",
          elapsedTotal.millis,
          stageName,
          null,
          null,
          Option<GAReferrer>.None
        ),
        new GATiming(
          eventName,
          "stage",
          elapsedStage.millis,
          stageName,
          null,
          null,
          Option<GAReferrer>.None
        )
      };

    /// <summary>
    /// Milliseconds are cast to long to fit Firebase's long parameter type, and the stage name is
    /// passed with Trim.None.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().
        addAnd("stage_name", stageName.firebaseParam(FirebaseEvent.Trim.None)).
        addAnd("elapsed_stage", FirebaseEvent.param((long) elapsedStage.millis)).
        addAnd("elapsed_total", FirebaseEvent.param((long) elapsedTotal.millis));
  }
}
