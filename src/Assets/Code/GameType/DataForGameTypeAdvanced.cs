using System.Collections.Generic;
using System.Linq;

namespace Assets.Code.GameType {
  /// <summary>The Advanced flavor: levels cost fuel, and a full tank can be bought.</summary>
  public class DataForGameTypeAdvanced : DataForGameType {
    public IAPData refillFuel;

    public override IEnumerable<IAPItem> allIAPs() => base.allIAPs().Append(new IAPItem { iap = refillFuel });
  }
}
