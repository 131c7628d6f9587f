using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Configuration {
  /// <summary>Fuel: each level costs one, and one comes back after each fuelWait, up to maxFuel.</summary>
  public class AdvancedSettings {
    public readonly int maxFuel;
    public readonly Duration fuelWait;
    public readonly bool freeRefills;

    public AdvancedSettings(int maxFuel, Duration fuelWait, bool freeRefills) {
      this.maxFuel = maxFuel;
      this.fuelWait = fuelWait;
      this.freeRefills = freeRefills;
    }
  }
}
