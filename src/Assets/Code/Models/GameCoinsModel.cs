/*
 * Keeps a coin total saved in player prefs and a separate reactive display value seeded from it,
 * so the shown count can differ from the saved one until coins writes both.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Models {
  public class GameCoinsModel {
    private readonly PrefVal<int> saved;
    private readonly IRxRef<int> viewRx;
    public IRxVal<int> rx { get { return viewRx; } }

    public readonly IRxVal<bool> incentivizedAdAvailable;

    public GameCoinsModel(IRxVal<bool> incentivizedAdAvailable) {
      this.incentivizedAdAvailable = incentivizedAdAvailable;
      saved = PrefVal.player.integer("currency-total", 0);
      viewRx = RxRef.a(saved.value);
    }

    /// <summary>
    /// Negative values are clamped to 0, here and in viewCoins.
    /// </summary>
    public int savedCoins { get { return saved.value; } set { saved.value = Mathf.Max(value, 0); } }
    public int viewCoins { get { return viewRx.value; } set { viewRx.value = Mathf.Max(value, 0); } }

    public int coins {
      get { return savedCoins; }
      set { savedCoins = value; viewCoins = value; }
    }
  }
}
