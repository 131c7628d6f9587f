namespace Assets.Code.Screens.PlayUI {
  /// <summary>A fire engine's controls: while the water button is held, the car's hose (its CarProjectileBinding) sprays.</summary>
  public class FirefighterPlayUI : PlayUI {
    public HoldButton waterButton;

    BaseCar car;
    CarProjectileBinding hose;

    public void init(BaseCar car) {
      this.car = car;
      hose = car.GetComponentInChildren<CarProjectileBinding>();
    }

    void FixedUpdate() {
      if (waterButton.pressed) shoot(hose, car);
    }
  }
}
