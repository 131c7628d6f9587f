using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame {
  /// <summary>In-app purchases, whether or not the store supports billing on this device.</summary>
  public interface ITLPIAB {
    /// <summary>Completes with the store once it answers; None where billing is not supported.</summary>
    Future<Option<ITLPSupportedIAB>> billingSupported { get; }
    IPrefStoredPurchase getPurchase(string sku);
  }

  /// <summary>The store, once it has said that it supports billing.</summary>
  public interface ITLPSupportedIAB {
    IPrefStoredPurchase getPurchase(string sku);
    /// <summary>Completes with true once the product is bought and paid for.</summary>
    Future<bool> purchase(PurchaseOrder order);
    /// <summary>Marks every product that the store says is owned as purchased.</summary>
    void restorePurchases();
  }

  /// <summary>A product: its store details and whether it was bought, which is kept in prefs.</summary>
  public interface IPrefStoredPurchase {
    string sku { get; }
    IRxVal<bool> purchased { get; }
    /// <summary>None until the store has sent the product's details.</summary>
    IRxVal<Option<SkuDetails>> details { get; }
  }

  /// <summary>How the IAB starts: with the app's store key, or not at all.</summary>
  public class IABInitData {
    public readonly string publicKey;
    public IABInitData(string publicKey) { this.publicKey = publicKey; }
  }
}
