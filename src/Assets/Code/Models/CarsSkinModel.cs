using Assets.Code.GameType;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>A car of a world: free, won, bought with coins or through the store. Unlocks last, in prefs.</summary>
  public class CarsSkinModel {
    public readonly CarSprites prefab;
    public readonly IAPData iapData;
    public readonly IPrefStoredPurchase purchaseInfo;
    readonly IRxRef<bool> unlocked;
    public readonly IRxVal<bool> isUnlocked;

    public CarsSkinModel(DataForGameType.Car data, ITLPIAB iab) {
      prefab = data.prefab;
      iapData = data.iap;
      purchaseInfo = iab.getPurchase(iapData.skuForCurrentPlatform);
      unlocked = PrefVal.player.boolean("car|" + iapData.analyticsId + "|unlocked", data.free).toRxRef();
      isUnlocked = unlocked.zip(purchaseInfo.purchased).map(t => t._1 || t._2);
    }

    public void unlockPermanently() { unlocked.value = true; }
  }
}
