/*
 * Tracks in-app purchases per sku, each entry backed by a player pref flag and a reactive price
 * detail. The constructor connects to BillingService once, unless it is handed the
 * DoNotInitializeInitData marker. It then loads each listed sku's price and exposes the outcome as
 * an already completed billingSupported future. Purchases and restores go through the SupportedIAB
 * handle, which shares the per-sku cache with getPurchase. A flag set by a purchase therefore
 * shows on every holder of that sku's IPrefStoredPurchase.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Store;

namespace com.beltelor.LORVARELGame {
  /// <summary>
  /// In-app purchases through the store's billing service. A product once bought stays bought, in
  /// prefs, whatever the store says later.
  /// </summary>
  public class TLPIAB : ITLPIAB {
    /// <summary>Starts no billing: billingSupported completes with None.</summary>
    public class DoNotInitializeInitData : IABInitData {
      public static readonly DoNotInitializeInitData instance = new DoNotInitializeInitData();
      DoNotInitializeInitData() : base(null) {}
    }

    public Future<Option<ITLPSupportedIAB>> billingSupported { get; }
    readonly Dictionary<string, PrefStoredPurchase> purchases = new Dictionary<string, PrefStoredPurchase>();
    readonly LORVARELAnalytics analytics;

    public TLPIAB(IABInitData initData, ImmutableArray<string> skus, LORVARELAnalytics analytics) {
      this.analytics = analytics;
      // The type test comes first, so the marker's null public key never reaches connect.
      var supported = !(initData is DoNotInitializeInitData) && BillingService.connect(initData.publicKey);
      if (supported) {
        foreach (var sku in skus)
          foreach (var price in F.opt(BillingService.price(sku))) get(sku).details.value = F.some(new SkuDetails(sku, price));
      }
      // Completes at once, with None both when the marker was given and when connect returned
      // false.
      billingSupported = Future.successful(supported ? F.some<ITLPSupportedIAB>(new SupportedIAB(this)) : F.none<ITLPSupportedIAB>());
    }

    public IPrefStoredPurchase getPurchase(string sku) => get(sku);

    /// <summary>
    /// Creates and caches a sku's entry on first request, so every caller of a sku shares one
    /// instance and its reactive refs.
    /// </summary>
    PrefStoredPurchase get(string sku) =>
      purchases.get(sku).getOrElse(() => purchases[sku] = new PrefStoredPurchase(sku));

    class SupportedIAB : ITLPSupportedIAB {
      readonly TLPIAB iab;
      public SupportedIAB(TLPIAB iab) { this.iab = iab; }

      public IPrefStoredPurchase getPurchase(string sku) => iab.get(sku);

      public Future<bool> purchase(PurchaseOrder order) {
        var paid = BillingService.purchase(order.sku);
        // Only a paid purchase sets the flag, and a failed one leaves it as it was; analytics get
        // a report either way, with the paid outcome.
        if (paid) iab.get(order.sku).purchased.value = true;
        iab.analytics.report(new AE_IAPPurchase(order.analyticsId, paid));
        return Future.successful(paid);
      }

      public void restorePurchases() {
        // Restoring only ever sets flags to true; a sku missing from the owned list keeps whatever
        // flag it had.
        foreach (var sku in BillingService.ownedProducts()) iab.get(sku).purchased.value = true;
      }
    }

    class PrefStoredPurchase : IPrefStoredPurchase {
      public string sku { get; }
      public readonly IRxRef<bool> purchased;
      public readonly IRxRef<Option<SkuDetails>> details = RxRef.a(F.none<SkuDetails>());

      public PrefStoredPurchase(string sku) {
        this.sku = sku;
        // The sku sits between fixed parts of the pref key, so each sku reads and writes its own
        // flag.
        purchased = PrefVal.player.boolean("iab|" + sku + "|purchased", false).toRxRef();
      }

      IRxVal<bool> IPrefStoredPurchase.purchased => purchased;
      IRxVal<Option<SkuDetails>> IPrefStoredPurchase.details => details;
    }
  }
}
