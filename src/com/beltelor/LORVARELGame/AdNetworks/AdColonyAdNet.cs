/*
 * Sets up the AdColony ad network for Android and passes the AdColony config from the init step to
 * the interstitial and incentivized steps. Init can subscribe logging to the SDK's events,
 * configures AdColony with the app version, app id and both zone ids, and adds debug console
 * actions. Each step follows availability for its own zone through OnAdAvailabilityChange,
 * ignoring events for other zones. The interstitial side shows only when its zone is available and
 * resolves at once with that flag. The incentivized side keeps the pending promise, which
 * OnV4VCResult completes, or completes it with false at once when ShowV4VC returns false.
 */
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  class AdColonyAdNet : AdNetworkProviderHelpers {
    public static readonly AdNetworkProvider.Factory<AdColonyCfg> factory =
      new AdNetworkProvider.Factory<AdColonyCfg>(
        AdNetwork.AdColony, new[] { RuntimePlatform.Android },
        initData => {
          var cfg = initData.cfg;
          if (LORVARELGame.adNetworkLogging.value) {
            AdColony.OnAdAvailabilityChange += (available, zoneId) => log(AdNetwork.AdColony, "OnAdAvailabilityChange",
              $"[available:{available}] [zone id:{zoneId}]");
            AdColony.OnV4VCResult += (success, name, amount) => log(AdNetwork.AdColony, "OnV4VCResult",
              $"[success:{success}] [name:{name}] [amount:{amount}]");
            AdColony.OnVideoStarted += () => log0(AdNetwork.AdColony, "OnVideoStarted");
            AdColony.OnVideoFinishedWithInfo += (adShown) => log(AdNetwork.AdColony, "OnVideoFinishedWithInfo",
              $"[ad shown:{adShown.toString()}]");
            AdColony.OnVideoFinished += (adShown) => log(AdNetwork.AdColony, "OnVideoFinished",
              $"[ad shown:{adShown}]");
          }
          // Both zone ids are passed in one array, so one configure call covers the interstitial
          // and incentivized zones.
          AdColony.Configure(LORVARELGame.appVersion, cfg.adColony.appId, new[] {
            cfg.adColony.interstitialZoneId, cfg.adColony.incentivizedZoneId
          });

          DConsole.instance.onShow += dc => {
            var reg = dc.registrarFor(AdNetwork.AdColony.ToString());
            // These console actions use the zone ids from the config captured at init.
            reg.register("Has Video?", () => AdColony.IsVideoAvailable(cfg.adColony.interstitialZoneId));
            reg.register("Show Video", () => AdColony.ShowVideoAd(cfg.adColony.interstitialZoneId));
            reg.register("Has Incentivized?", () => AdColony.IsV4VCAvailable(cfg.adColony.incentivizedZoneId));
            reg.register("Show Incentivized", () => AdColony.ShowV4VC(false, cfg.adColony.incentivizedZoneId));
          };

          return createData(cfg.adColony);
        }, null,
        data => {
          var id = data.interstitialZoneId;
          // A plain captured local that stays false until an availability event for this zone
          // arrives.
          var isAvailable = false;
          AdColony.OnAdAvailabilityChange += (available, zoneId) => {
            // Events for other zones, such as the incentivized one, leave this flag unchanged.
            if (zoneId == id) isAvailable = available;
          };
          return new InterstitialFns(AdNetwork.AdColony,
            () => { // refresh interstitial
            },
            () => { // show interstitial
              if (isAvailable) {
                AdColony.ShowVideoAd(id);
              }
              // Resolves at once with the flag, so true means a show was asked for, not that the
              // video finished.
              return Future.successful(isAvailable);
            }
          );
        },
        data => {
          var id = data.incentivizedZoneId;
          // Reactive, so the incentivized functions can read and follow availability changes.
          var isAvailable = RxRef.a(false);
          AdColony.OnAdAvailabilityChange += (available, zoneId) => {
            if (zoneId == id) isAvailable.value = available;
          };
          var incentivizedVideoWatched = F.none<Promise<bool>>();
          AdColony.OnV4VCResult += (success, name, amount) => {
            // Completes only a stored promise, then clears it, so a result that arrives with no
            // show pending has no effect.
            foreach (var p in incentivizedVideoWatched) p.complete(success);
            incentivizedVideoWatched = F.none<Promise<bool>>();
          };
          return new IncentivizedFns(AdNetwork.AdColony,
            isAvailable,
            () => Future<bool>.async(
              p => {
                // Stored before the show call so the result callback can reach this promise; a show
                // that fails at once sends no result.
                incentivizedVideoWatched = F.some(p);
                // ShowV4VC returns false when the show fails, and then the future resolves false
                // and the slot is cleared at once.
                if (!AdColony.ShowV4VC(false, id)) {
                  p.complete(false);
                  incentivizedVideoWatched = F.none<Promise<bool>>();
                }
              }
            )
          );
        },
        null
      );
  }
}
