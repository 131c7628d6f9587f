using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// Starts GreedyGame while the game loads, so that its campaign can arrive before the menu
  /// shows. Null for the log means the default one.
  /// </summary>
  public class GreedyGameLORVARELInit {
    public readonly IGreedyGameAgent agent;
    /// <summary>Completes with whether a campaign is available.</summary>
    public readonly Future<bool> available;

    public GreedyGameLORVARELInit(IGreedyGameAgent agent, ILog log) {
      this.agent = agent;
      log = F.opt(log).getOrElse(Log.defaultLogger);
      available = agent.init();
      available.onComplete(a => { if (log.isDebug) log.debug($"GreedyGame campaign available: {a}"); });
    }
  }
}
