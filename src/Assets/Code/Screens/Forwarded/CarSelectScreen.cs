using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>The cars of the world, each a button; locked ones show their lock.</summary>
  public class CarSelectScreen : ForwardedScreen {
    [SerializeField] GameObject grid;
    [SerializeField] CarButton button;

    readonly Subject<CarsSkinModel> _carClick = new Subject<CarsSkinModel>();
    public Observable<CarsSkinModel> carClick => _carClick;

    /// <summary>Clones the template button once per car, then hides the template.</summary>
    protected override void init() {
      foreach (var car in world.carsSkinModels) {
        var b = button.clone(null, null, grid.transform);
        b.gameObject.SetActive(true);
        b.setModel(car);
        b.gameObject.uiClick().subscribe(_ => _carClick.push(car));
      }
      button.gameObject.SetActive(false);
    }
  }
}
