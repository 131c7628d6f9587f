namespace com.beltelor.LORVARELGame.Purchases {
  /// <summary>A product as the store sells it.</summary>
  public class SkuDetails {
    public readonly string sku, price;

    public SkuDetails(string sku, string price) {
      this.sku = sku;
      this.price = price;
    }
  }

  /// <summary>What to buy, and the name analytics reports it under.</summary>
  public class PurchaseOrder {
    public readonly string sku, analyticsId;

    public PurchaseOrder(string sku, string analyticsId) {
      this.sku = sku;
      this.analyticsId = analyticsId;
    }
  }
}
