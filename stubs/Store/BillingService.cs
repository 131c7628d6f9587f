// Stand-in for the app store's billing service: billing is supported and the products of its catalogue have prices, but every purchase ends unpaid.
// Only a test may call BillingService.approvePurchases(), which makes the purchases after it end paid; nothing in the game or the host calls it.
using System;
using System.Collections.Generic;

namespace Store {
  public static class BillingService {
    /// <summary>The products on sale and their prices, by the SKU without its app's prefix ("fkrs."), the same in each flavor's app.</summary>
    static readonly Dictionary<string, string> catalogue = new Dictionary<string, string> {
      ["noads"] = "€1.99", ["all"] = "€4.99", ["world.desert"] = "€1.99", ["car.Forest Truck"] = "€0.99", ["car.Desert Truck"] = "€1.49",
      ["fuel"] = "€0.49", ["coins0"] = "€0.99", ["coins1"] = "€3.99"
    };

    static bool approve;
    static readonly HashSet<string> owned = new HashSet<string>();

    /// <summary>For tests only: purchases from now on end paid (or unpaid again with false).</summary>
    public static void approvePurchases(bool approve = true) => BillingService.approve = approve;

    /// <summary>For tests only: a new store account, that owns nothing and whose purchases end unpaid.</summary>
    public static void reset() {
      approve = false;
      owned.Clear();
    }

    /// <summary>Connects the app, named by its store key; billing is always supported.</summary>
    public static bool connect(string publicKey) => true;

    /// <summary>The product's price; null for a product that the store does not sell, which has no details.</summary>
    public static string price(string sku) => catalogue.GetValueOrDefault(sku.Substring(sku.IndexOf('.') + 1));

    /// <summary>Answers whether the purchase was paid.</summary>
    public static bool purchase(string sku) {
      Console.WriteLine($"Store: purchase {sku}: {(approve ? "paid" : "unpaid")}");
      if (approve) owned.Add(sku);
      return approve;
    }

    /// <summary>The products bought and paid for, as a restore of purchases gets them.</summary>
    public static IEnumerable<string> ownedProducts() {
      Console.WriteLine($"Store: restore purchases: {(owned.Count == 0 ? "none" : string.Join(", ", owned))}");
      return owned;
    }
  }
}
