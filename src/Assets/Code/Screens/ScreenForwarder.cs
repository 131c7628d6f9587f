/*
 * Hosts a child screen that is rebuilt for each world. On every selectedWorld value it drops the
 * previous initScreen subscription and destroys the old child. It then instantiates getScreen's
 * result under itself, initialises it with the same dependencies, and gathers its tick elements.
 * tick and handleBack are passed on to that child.
 */
using System;
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  public abstract class ScreenForwarder<Scr> : Screen
    where Scr : ForwardedScreen {

    [NonSerialized]
    public Scr currentScreen;
    IScreenElementTick[] tickElements = new IScreenElementTick[] { };
    protected abstract Scr getScreen(WorldModel world);
    protected abstract ISubscription initScreen();

    protected abstract string screenName { get; }

    protected override void init() {
      // Runs after the type-derived name is set in Screen.init, so screenName replaces it.
      baseScreenName = screenName;

      var lastSub = Option<ISubscription>.None;
      selectedWorld.subscribe(w => {
        foreach (var sub in lastSub) {
          sub.unsubscribe();
        }

        if (currentScreen) Destroy(currentScreen.gameObject);
        currentScreen = Instantiate(getScreen(w));
        currentScreen.transform.SetParent(transform, false);
        currentScreen.init(selectedWorld.value, eventStream, analytics, gameConfig);
        // lastSub lives in the closure so the next world value can unsubscribe this one.
        lastSub = initScreen().some();
        // true includes inactive children, so hidden elements still receive tick.
        tickElements = currentScreen.GetComponentsInChildren<IScreenElementTick>(true);
      });
    }

    public override void tick() {
      foreach (var element in tickElements) {
        element.tick();
      }
    }

    public override bool handleBack() { return currentScreen.handleBack(); }
  }
}
