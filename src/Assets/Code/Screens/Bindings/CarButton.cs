using Assets.Code.Models;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A car to pick, win or buy: its name, a lock while it is locked and, if given, its coin price.</summary>
  public class CarButton : MonoBehaviour {
    public Text label;
    public GameObject lockImage;
    public Text price;

    Option<ISubscription> lockSubscription = F.none<ISubscription>();

    public void setModel(CarsSkinModel car) => setModel(car, F.none<int>());

    public void setModel(CarsSkinModel car, int coinPrice) => setModel(car, F.some(coinPrice));

    /// <summary>The lock and the price show only while the car is locked, following its unlock.</summary>
    void setModel(CarsSkinModel car, Option<int> coinPrice) {
      name = label.text = car.iapData.analyticsId;
      price.text = coinPrice.fold("", p => p.ToString());
      foreach (var subscription in lockSubscription) subscription.unsubscribe();
      lockSubscription = F.some(car.isUnlocked.subscribe(unlocked => {
        lockImage.SetActive(!unlocked);
        price.gameObject.SetActive(!unlocked && coinPrice.isSome);
      }));
    }
  }
}
