using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Functional.Matching;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public static class LORVARELAdsInitializer {
    /// <summary>
    /// Persisted player preference, false by default. It is read once in initialize, so toggling it
    /// only matters on the next run.
    /// </summary>
    static readonly PrefVal<bool> runRealLORVARELAdsInEditor =
      PrefVal.player.boolean("LORVARELAds_runRealLORVARELAdsInEditor", false, true);

    public static LORVARELAds initialize(
      LORVARELConfig configuration,
      LORVARELAnalytics analytics,
      ITLPIAB iab,
      Option<ITiming> timing,
      Option<LORVARELAds> editorLorvarelAds = default(Option<LORVARELAds>)
    ) {
      // The debug-console toggle for this preference is registered only when running in the
      // editor.
      if (Application.isEditor) {
        DConsole.instance.onShow += dc => {
          var dcr = dc.registrarFor("LORVARELAds");
          dcr.register("runRealLORVARELAdsInEditor?", () => runRealLORVARELAdsInEditor);
          foreach (var b in DConsole.bools) {
            dcr.register($"runRealLORVARELAdsInEditor={b}", () => {
              runRealLORVARELAdsInEditor.value = b;
              return $"runRealLORVARELAdsInEditor={b} (effective next restart)";
            });
          }
        };
      }

      foreach (var t in timing) t.openScope("ads");

      // Outside the editor, IfNotPurchased yields the real implementation with disablers, Never
      // yields a no-op, and any other policy throws ArgumentException. In the editor, the real
      // implementation is built without disablers.
      var ads = (!Application.isEditor
        ? configuration.adsEnabledWhen.match().returning<LORVARELAds>()
          .when((AdsEnabledWhen.IfNotPurchased _) => {
            var instance = new LorvarelAdsImpl(configuration, analytics, iab, timing);
            setupDisablers(instance);
            return instance;
          })
          .when((AdsEnabledWhen.Never _) => new LorvarelAdsNoOpImpl())
          .getOrElse(() => F.throws<LORVARELAds>(new ArgumentException("Unknown type: " + configuration.adsEnabledWhen)))
        : !runRealLORVARELAdsInEditor.value
          ? editorLorvarelAds.getOrElse(() => new LorvarelAdsLoggerImpl())
          : new LorvarelAdsImpl(configuration, analytics, iab, timing)
      );

      foreach (var t in timing) t.closeScope();

      return ads;
    }

    /// <summary>
    /// Merges ad-driven and console-driven signals into the game-wide sound and UI-input switches.
    /// </summary>
    static void setupDisablers(LORVARELAds ads) {
      // All three override flags start false, so the console changes nothing until a toggle is
      // used.
      var disableSound = RxRef.a(false);
      var disableUiInput = RxRef.a(false);
      // Show spinner in UI input block notification
      var dConsoleShowSpinner = RxRef.a(false);
      var signals = new AdNetworkSignals(disableUiInput, disableSound);
      var dConsoleSignals = F.t(signals, dConsoleShowSpinner.asVal);

      DConsole.instance.onShow += dc => {
        var dcr = dc.registrarFor("LORVARELGame");
        // Labels state the resulting setting, so "game sound=False" sets disableSound to true.
        foreach (var b in DConsole.bools) dcr.register($"game sound={!b}", () => { disableSound.value = b; });
        foreach (var b in DConsole.bools) dcr.register($"ui input={!b}", () => { disableUiInput.value = b; });
        foreach (var b in DConsole.bools) dcr.register($"show spinner={b}", () => { dConsoleShowSpinner.value = b; });
      };

      if (Log.isDebug) Log.rdebug($"DConsole signals: {signals}");

      // Ad loading UI input is always blocked with spinner
      var adsSignals = F.t(
        new AdNetworkSignals(
          new[] {ads.signals.disableUiInput, ads.interstitialLoading}.anyOf(true),
          ads.signals.disableGameSound
        ),
        ads.interstitialLoading
      );

      if (Log.isDebug) Log.rdebug($"Ads signals: {adsSignals}");

      // The ads source comes first and the console source second. Both carry a signals pair plus a
      // spinner flag.
      var signalsSeq = ImmutableArray.Create(adsSignals, dConsoleSignals);

      var _signals = signalsSeq.Select(_ => _._1).ToImmutableArray().fold();

      var anyShowSpinner = signalsSeq.Select(_ => _._2).ToImmutableArray().anyOf(true);

      LORVARELGame.disableGameSound(_signals.disableGameSound);
      // Input is blocked only when the merged disable flag is true. Given `anyOf(true)`, the
      // BlockUI carries a spinner whenever either source asks for one, for example while an
      // interstitial loads.
      var disableUiInputRx =
        _signals.disableUiInput.zip(anyShowSpinner)
          .map(a => a.ua(((disableInput, showSpinner) => disableInput.opt(new BlockUI(showSpinner)))));

      LORVARELGame.disableUIInput(disableUiInputRx);

      // These commands expose the merged reactive values for inspection from the console.
      DConsole.instance.onShow += dc => {
        var dcr = dc.registrarFor("LORVARELGame");
        dcr.register("log disableGameSound", () => _signals.disableGameSound);
        dcr.register("log disableUiInputRx", () => disableUiInputRx);
      };
    }
  }
}
