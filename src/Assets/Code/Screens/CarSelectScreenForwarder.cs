/*
 * Hosts the car select screen and re-exposes the inner screen's car clicks through its own stream,
 * which stays the same across rebuilds.
 */
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>Hosts the car select, rebuilt with the cars of each world selected.</summary>
  public class CarSelectScreenForwarder : ScreenForwarder<CarSelectScreen> {
    [SerializeField] CarSelectScreen screenPrefab;

    readonly Subject<CarsSkinModel> _carClick = new Subject<CarsSkinModel>();
    public Observable<CarsSkinModel> carClick => _carClick;

    /// <summary>
    /// The world is not used: every world gets the same prefab.
    /// </summary>
    protected override CarSelectScreen getScreen(WorldModel world) => screenPrefab;

    /// <summary>
    /// Pushes each click of the current screen into _carClick; the subscription goes back to the
    /// base class.
    /// </summary>
    protected override ISubscription initScreen() => currentScreen.carClick.subscribe(_carClick.push);

    protected override string screenName => "Car Select";
  }
}
