/*
 * Screens are scene objects of which ScreenController keeps one active at a time. The controller's
 * constructor gives every screen in the binding the same world value, event subject, analytics and
 * config, then starts on the loading screen and checks the Escape key every frame. changeScreen
 * disables the old screen, which may add it to the history stack. It then makes the new one
 * active, reports a screen view and enables it. Back asks the modal dialog, then the registered
 * checks, then the active screen, before popping the history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Code.Configuration;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// Subclasses get their dependencies only through the public init, which the controller calls for
  /// every screen in its constructor.
  /// </summary>
  public abstract class Screen : MonoBehaviour {
    public virtual bool useBackground { get { return true; } }
    public virtual bool recordInHistory { get { return true; } }
    protected IRxVal<WorldModel> selectedWorld;
    protected com.beltelor.LORVARELLib.Reactive.IObserver<ScreenEvent> eventStream;
    protected LORVARELAnalytics analytics;
    protected GameConfigBase gameConfig;

    public virtual void enable(IScreenChangeIntent intent) {
      gameObject.SetActive(true);
      // tick runs on every enable, so overrides of tick also refresh the screen each time it is
      // shown.
      tick();
    }

    public virtual void disable() {
      gameObject.SetActive(false);
    }

    public virtual void tick() {}

    public string baseScreenName { get; protected set; }

    public Option<ScreensEnum> screenType { get; private set; }

    protected string nameSuffix = string.Empty;

    public void init(
      IRxVal<WorldModel> selectedWorld, com.beltelor.LORVARELLib.Reactive.IObserver<ScreenEvent> eventStream,
      LORVARELAnalytics analytics, GameConfigBase gameConfig
    ) {
      // Every occurrence of "Screen" is removed, not only the suffix. Then a space goes between
      // each lower-case and upper-case pair, e.g. "LevelSelectScreen" becomes "LevelSelect", then
      // "Level Select".
      var rawScreenName = GetType().Name.Replace("Screen", "");
      baseScreenName = Regex.Replace(rawScreenName, "([a-z])([A-Z])", "$1 $2");
      // screenType is what isScreenNameInList tests against.
      screenType = baseScreenName.parseScreensEnum();
      this.analytics = analytics;
      this.selectedWorld = selectedWorld;
      this.eventStream = eventStream;
      this.gameConfig = gameConfig;
      // Fields are assigned before the parameterless hook, so overrides can use them and can
      // overwrite baseScreenName.
      init();
    }

    protected virtual void init() {}

    public string analyticsScreenName {
      get {
        var screenName = baseScreenName;
        // ReSharper disable once RedundantStringFormatCall
        if (nameSuffix != string.Empty) screenName = string.Format("{0} {1}", screenName, nameSuffix);
        return screenName;
      }
    }

    public override string ToString() { return string.Format("{0}[{1}]", "Screen", analyticsScreenName); }

    /// <summary>
    /// Handle back button pressed event.
    /// </summary>
    /// <returns>if back action was handled, return true, otherwise return false.</returns>
    public virtual bool handleBack() { return false; }

    public bool isScreenNameInList<C>(C list) where C : IEnumerable<ScreensEnum> {
      return screenType.exists(it => list.Contains(it));
    }

    /// <summary>
    /// Will return true if this screen should be recorded in history
    /// </summary>
    public virtual bool disable(Screen newScreen) {
      // The controller calls this overload when leaving the screen, and its result decides whether
      // the leaving screen is pushed onto history.
      disable();
      return recordInHistory;
    }
  }

  public struct ScreenChangeData : IEquatable<ScreenChangeData> {
    public readonly Screen screen;
    public readonly IScreenChangeIntent intent;

    public ScreenChangeData(Screen screen, IScreenChangeIntent intent) {
      this.screen = screen;
      this.intent = intent;
    }

    public override string ToString() { return string.Format("{0}[{1}, {2}]", "ScreenChangeData", screen, intent); }

    public bool Equals(ScreenChangeData other) {
      // The static object.Equals treats two nulls as equal and otherwise uses the fields' own
      // Equals, which is how backTo matches a history entry to the active one.
      return Equals(screen, other.screen) && Equals(intent, other.intent);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is ScreenChangeData && Equals((ScreenChangeData) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // Hashes combine with a multiplier of 397 and XOR; unchecked lets the product wrap on
        // overflow instead of throwing.
        return ((screen != null ? screen.GetHashCode() : 0) * 397) ^ (intent != null ? intent.GetHashCode() : 0);
      }
    }

    public static bool operator ==(ScreenChangeData left, ScreenChangeData right) { return left.Equals(right); }

    public static bool operator !=(ScreenChangeData left, ScreenChangeData right) { return !left.Equals(right); }
  }

  public class ScreenController {
    readonly ScreensBinding binding;
    readonly Stack<ScreenChangeData> history = new Stack<ScreenChangeData>();
    /// <summary>
    /// Checked in the order they were subscribed; the first one that returns true ends the back
    /// action.
    /// </summary>
    readonly List<Fn<bool>> additionalBackHandlingFunctions = new List<Fn<bool>>();

    readonly IRxRef<ScreenChangeData> _active;
    public IRxVal<ScreenChangeData> activeWithChangeData { get { return _active; } }

    public readonly IRxVal<Screen> active;

    public readonly com.beltelor.LORVARELLib.Reactive.IObservable<ScreenEvent> eventStream;

    readonly LORVARELAnalytics analytics;

    public ScreenController(
      ScreensBinding binding, IRxVal<WorldModel> selectedWorld,
      LORVARELAnalytics analytics, GameConfigBase gameConfig
    ) {
      this.binding = binding;
      this.analytics = analytics;
      // One subject serves as the observer handed to each screen and as the stream exposed to
      // listeners.
      var eventStream = new Subject<ScreenEvent>();
      this.eventStream = eventStream;
      foreach (var screen in binding.allScreens) {
        screen.init(selectedWorld, eventStream, analytics, gameConfig);
      }
      // The start screen is only made active here and enable is not called on it, so its enable
      // and tick overrides do not run. allScreens must already be set by ScreensBinding.init.
      _active = new RxRef<ScreenChangeData>(new ScreenChangeData(binding.loading, DefaultIntent.instance));
      active = _active.map(a => a.screen);
      analytics.report(new AE_ScreenView(active.value.analyticsScreenName), false);
      active.value.gameObject.SetActive(true);
      refresh();
      ASync.EveryFrame(update);
    }

    public void subscribeBackCheck(Fn<bool> additionalBackCheck) { additionalBackHandlingFunctions.Add(additionalBackCheck); }

    bool update() {
      if (Input.GetKeyDown(KeyCode.Escape)) {
        // Escape follows the same route as a call to back.
        back();
      }
      return true;
    }

    public void back() {
      if (!ModalDialog.handleBack()) {
        foreach (var function in additionalBackHandlingFunctions) {
          if (function())
            return;
        }
        if (!_active.value.screen.handleBack()) {
          realBack();
        }
      }
    }

    void realBack() {
      if (history.Count > 0) {
        // skipHistory is true so the screen being left is not pushed again; otherwise going back
        // would keep growing the stack.
        changeScreen(history.Pop(), true);
      }
    }

    public void backTo(Screen screen, IScreenChangeIntent intent = null) =>
      backTo(new ScreenChangeData(screen, intent ?? DefaultIntent.instance));

    public void backTo(ScreenChangeData data) {
      // Pops until the active data equals the target or history is empty. With history A,B and C
      // active, backTo(A) pops B, then A, then stops. An absent target leaves the bottom entry
      // active.
      while (history.Count > 0 && _active.value != data) {
        changeScreen(history.Pop(), true);
      }
    }

    public void changeScreen(Screen screen, IScreenChangeIntent intent = null) =>
      changeScreen(new ScreenChangeData(screen, intent ?? DefaultIntent.instance));

    public void changeScreen(ScreenChangeData data) => changeScreen(data, false);

    void changeScreen(ScreenChangeData data, bool skipHistory) {
      var prevData = _active.value;
      var prevScreen = prevData.screen;
      var screen = data.screen;
      // The old screen is disabled before the new one is enabled, and its return value and
      // skipHistory together decide the push.
      if (prevScreen.disable(screen) && !skipHistory) history.Push(prevData);
      _active.value = data;
      analytics.report(new AE_ScreenView(screen.analyticsScreenName), false);
      screen.enable(data.intent);
      refresh();
    }

    /// <summary>
    /// The shared background follows the current screen's useBackground.
    /// </summary>
    void refresh() { binding.background.SetActive(_active.value.screen.useBackground); }
  }
}
