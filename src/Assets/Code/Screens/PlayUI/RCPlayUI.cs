using System.Linq;
using Assets.Code.Models;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>A race against the level's self-driving cars (CarAutoPlay): the place, shown as it changes and given at the finish.</summary>
  public class RCPlayUI : PlayUI {
    public Text placeText;

    readonly Subject<FinishPlace> _onRCFinished = new Subject<FinishPlace>();
    /// <summary>The player's place when the car crosses the finish line.</summary>
    public IObservable<FinishPlace> onRCFinished => _onRCFinished;

    Car car;
    CarAutoPlay[] opponents;

    public void init(Car car, IRxVal<PlayScreen.PlayState> state) {
      this.car = car;
      opponents = FindObjectsOfType<CarAutoPlay>();
      state.subscribeWhileAlive(this, s => {
        if (s == PlayScreen.PlayState.FINISHED) _onRCFinished.push(new FinishPlace(place));
      });
    }

    /// <summary>First, and one down for each opponent that has finished or is ahead.</summary>
    uint place => 1 + (uint) opponents.Count(o => o.finished.value || o.car.body.position.x > car.body.position.x);

    void Update() { placeText.text = place.ToString(); }
  }
}
