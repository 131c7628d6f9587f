namespace Assets.Code.Configuration.CoinsSettings {
  /// <summary>Prices in coins: the surprise box, and each further car revealed next to it.</summary>
  public class Lottery {
    public readonly int boxPrice, additionalCarPrice;

    public Lottery(int boxPrice, int additionalCarPrice) {
      this.boxPrice = boxPrice;
      this.additionalCarPrice = additionalCarPrice;
    }
  }
}
