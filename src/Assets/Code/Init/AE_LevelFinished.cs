/*
 * Records the end of a level attempt: whether it was won, the average frame rate and, when known,
 * the tries until the first completion. For GA it expands into a list of events. For Firebase it
 * extends the base map with extra keys.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Assets.Code.Init {
  public class AE_LevelFinished : AE_LevelEvent, IConvertableToGAEvents {
    public readonly bool won;
    public readonly float averageFPS;
    public readonly Option<int> triesUntilFirstCompletion;
    public override string eventName => "level_finished";

    public AE_LevelFinished(
      string levelLabel, bool won, float averageFps, Option<int> triesUntilFirstCompletion
    ) : base(levelLabel) {
      this.won = won;
      this.averageFPS = averageFps;
      this.triesUntilFirstCompletion = triesUntilFirstCompletion;
    }

    public IEnumerable<GAEvent> toGA() {
      var result = ImmutableList.Create(
        new GAEvent(eventName, won ? "Won" : "Lost", levelLabel)
      );
      // The tries and FPS events are added only when triesUntilFirstCompletion has a value;
      // otherwise just the Won/Lost event is returned. The result is reassigned because
      // ImmutableList.Add returns a new list.
      triesUntilFirstCompletion.voreach(tries => {
        result = result.Add(
          new GAEvent(
            eventName, $"tries_till_first_completion {levelLabel}", tries.ToString()
          )
        );
        var fps = (int) averageFPS;
        // Integer division floors the truncated FPS to a multiple of 5. For example, 47.9 becomes
        // 47 and then 45, which gives the bucket label "45-50".
        fps = fps / 5 * 5;
        result = result.Add(
          new GAEvent(
            eventName, $"avg_fps {levelLabel}", $"{fps}-{fps + 5}"
          )
        );
      });
      return result;
    }

    /// <summary>
    /// won is sent as its string form ("True" or "False"), the FPS is widened to double, and the
    /// tries are widened to long.
    /// </summary>
    public override IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      base.firebaseParams().
        addAnd("won", won.ToString().firebaseParam()).
        addAnd("average_fps", FirebaseEvent.param((double) averageFPS)).
        addOptAnd(
          "tries_until_first_completion",
          triesUntilFirstCompletion.map(
            x => FirebaseEvent.param((long) x)
          )
        );
  }
}
