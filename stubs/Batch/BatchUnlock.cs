// Stand-in for the Batch SDK's redeem codes: there is no Batch server here, so every code is answered as not found.
using System;

namespace Batch {
  public static class BatchUnlock {
    /// <summary>Answers with the features that the code unlocks, or with why it was refused.</summary>
    public static void redeemCode(string code, Action<string[]> onRedeemed, Action<string> onFailed) {
      Console.WriteLine($"Batch: redeem code \"{code}\": not found");
      onFailed("code not found");
    }
  }
}
