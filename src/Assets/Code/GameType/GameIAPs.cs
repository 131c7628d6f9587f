using System;
using com.beltelor.LORVARELGame.Purchases;
using UnityEngine;

namespace Assets.Code.GameType {
  /// <summary>The purchases every flavor sells.</summary>
  [Serializable]
  public class GameIAPs {
    public IAPData noAds, allContent;
  }

  /// <summary>One store product: its SKU on each platform and its name in analytics.</summary>
  [Serializable]
  public class IAPData {
    public string analyticsId, androidSku, iosSku;

    public string skuForPlatform(RuntimePlatform platform) =>
      platform == RuntimePlatform.IPhonePlayer ? iosSku : androidSku;

    public string skuForCurrentPlatform => skuForPlatform(Application.platform);

    public PurchaseOrder toPurchaseOrder => new PurchaseOrder(skuForCurrentPlatform, analyticsId);
  }

  /// <summary>A coin pack: amount coins plus extraAmount free ones.</summary>
  [Serializable]
  public class IAPWithAmountAndExtraAmount : IAPData {
    /// <summary>Shown until the store's own price arrives.</summary>
    public int priceEuroCents;
    public int amount, extraAmount;

    public int totalAmount => amount + extraAmount;
  }

  /// <summary>Something in the game data that is sold through the store.</summary>
  [Serializable]
  public class IAPItem {
    public IAPData iap;
  }
}
