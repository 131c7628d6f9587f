using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models.Reactive {
  /// <summary>The FKRs flavor's state: the player's coins.</summary>
  public class FKRsStateModel {
    public readonly GameCoinsModel gameCoins;

    public FKRsStateModel(IRxVal<bool> incentivizedAdAvailable) {
      gameCoins = new GameCoinsModel(incentivizedAdAvailable);
    }
  }
}
