using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>A tank's controls: a fire button shoots the car's weapon (its CarProjectileBinding).</summary>
  public class TankPlayUI : PlayUI {
    public GameObject fireButton;

    public void init(BaseCar car) {
      var weapon = car.GetComponentInChildren<CarProjectileBinding>();
      fireButton.uiClick().subscribe(_ => shoot(weapon, car));
    }
  }
}
