using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Currency;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Lottery;

namespace Assets.Code.GameType {
  /// <summary>The FKRs flavor: coins, the coin shop, the surprise box and the lottery.</summary>
  public class DataForGameTypeFKR : DataForGameType {
    [Serializable]
    public class CurrencyModule {
      public GameCoinsView gameCoinsView;
      public BuyCoinsScreen buyCoinsScreen;
      public BuyBoxScreen buyBoxScreen;
      public LotteryScreen lotteryScreen;
      /// <summary>The coin packs, in the order of the coin shop's buttons.</summary>
      public List<IAPWithAmountAndExtraAmount> buyCoins;
    }

    public CurrencyModule currencyModule;

    public override IEnumerable<IAPItem> allIAPs() =>
      base.allIAPs().Concat(currencyModule.buyCoins.Select(c => new IAPItem { iap = c }));
  }
}
