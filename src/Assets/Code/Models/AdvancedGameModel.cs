/*
 * Tracks a fuel counter saved in player prefs, capped at maxFuel, that regains one unit for each
 * full fuelWait since the saved refill time. The constructor starts a coroutine that checks once a
 * second and credits every whole interval that has passed. A subscription resets the refill time
 * to now when fuel changes between maxFuel and maxFuel - 1.
 */
using System;
using System.Collections;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Models {
  public class AdvancedGameModel {
    private const string PREFIX = "advanced|";

    private readonly RxRef<int> _currentFuel;
    public IRxVal<int> currentFuel { get { return _currentFuel; } }

    public readonly int maxFuel;
    public readonly Duration fuelWait;
    public readonly bool freeRefills;
    private readonly RxRef<DateTime> lastReFill;
    public readonly DataForGameTypeAdvanced gameData;

    public bool rewardFuelOnWin { get { return false; } }

    public AdvancedGameModel(AdvancedSettings settings, DataForGameTypeAdvanced gameData) {
      this.gameData = gameData;
      this.maxFuel = settings.maxFuel;
      this.fuelWait = settings.fuelWait;
      this.freeRefills = settings.freeRefills;
      _currentFuel = PrefVal.player.integer(PREFIX + "fuel", maxFuel).toRxRef();
      // A saved value above maxFuel is cut down to it on load.
      if (_currentFuel.value > maxFuel) _currentFuel.value = maxFuel;
      lastReFill =
        PrefVal.player.dateTime(
          PREFIX + "lastRefill", new DateTime(2000, 1, 1)
        ).toRxRef();
      ASync.StartCoroutine(tick());
      _currentFuel.changes().subscribe(t => {
        if (t._1 == maxFuel && t._2 == maxFuel - 1) lastReFill.value = DateTime.Now;
      });
    }

    private static readonly WaitForSeconds oneSecond = new WaitForSeconds(1);

    private IEnumerator tick() {
      while (true) {
        yield return oneSecond; 
        while (_currentFuel.value < maxFuel) {
          // With fuelWait 60 and 150 seconds elapsed, this gives -90, then -30 on the next pass,
          // then 30: two units are added and 30 seconds carry over.
          var leftWaitSeconds = 
            fuelWait.seconds - Mathf.CeilToInt((float) (DateTime.Now - lastReFill.value).TotalSeconds);
          if (leftWaitSeconds <= 0) {
            // Moving the timestamp by one interval, not to now, keeps partial progress.
            lastReFill.value += new TimeSpan(0, 0, (int) fuelWait.seconds);
            _currentFuel.value++;
          } 
          else {
            break;
          }
        }
      }
    }

    /// <summary>
    /// Has no lower bound check.
    /// </summary>
    public void useFuel() { _currentFuel.value--; }

    public void gotFuel() { if (_currentFuel.value < maxFuel) _currentFuel.value++; }

    public void fullRefill() { _currentFuel.value = maxFuel; }

    /// <summary>
    /// Can be negative when a refill is due but the next tick has not run yet.
    /// </summary>
    public TimeSpan timeTillRefill() {
      return new TimeSpan(0, 0, (int) fuelWait.seconds) - (DateTime.Now - lastReFill.value);
    }
  }
}
