using System.Collections.Immutable;
using Batch;

namespace com.beltelor.LORVARELGame {
  /// <summary>What the game does with the answers to redeemed codes.</summary>
  public class BatchCfg {
    /// <summary>Runs with the code and the references of the features it unlocks.</summary>
    public readonly Act<string, ImmutableArray<string>> onRedeemed;
    /// <summary>Runs with the code and why it was refused.</summary>
    public readonly Act<string, string> onRedeemFailed;

    public BatchCfg(Act<string, ImmutableArray<string>> onRedeemed, Act<string, string> onRedeemFailed) {
      this.onRedeemed = onRedeemed;
      this.onRedeemFailed = onRedeemFailed;
    }
  }

  public static class BatchSupport {
    public static BatchOps init(BatchCfg cfg) => new BatchOps(cfg);
  }

  /// <summary>Redeems codes through the Batch SDK.</summary>
  public class BatchOps {
    readonly BatchCfg cfg;

    public BatchOps(BatchCfg cfg) { this.cfg = cfg; }

    public void redeemCode(string code) =>
      BatchUnlock.redeemCode(
        code,
        features => cfg.onRedeemed(code, features.ToImmutableArray()),
        reason => cfg.onRedeemFailed(code, reason)
      );
  }
}
