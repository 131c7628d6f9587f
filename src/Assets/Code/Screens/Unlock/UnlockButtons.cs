using com.beltelor.LORVARELLib.Components;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  /// <summary>A screen with a button that buys the whole game.</summary>
  public interface IHasBuyWholeGameButton {
    UIClickForwarder buyAllContent { get; }
  }

  /// <summary>A screen with a button that buys its item with coins, and the coin price beside it.</summary>
  public interface IHasBuyWithCoinsButton {
    UIClickForwarder buyWithCoins { get; }
    Text coinPrice { get; }
  }
}
