/*
 * Builds the Bee7 provider for Android, supplying only incentivized video ads and a game-wall
 * offerwall; the banner and interstitial builders are null. Setup initialises the plugin with a
 * Bee7Listener that turns plugin callbacks into reactive values, events and subjects. The
 * incentivized and offerwall builders then use these through the shared FactoryData. A persisted
 * player preference chooses between the test and live video ad unit ids. The debug console can
 * toggle that preference and drive the plugin directly.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using Bee7;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using static com.beltelor.LORVARELLib.Extensions.DictionaryExts;
using static com.beltelor.LORVARELLib.Extensions.EnumExts;
using static com.beltelor.LORVARELLib.Functional.F;
using static com.beltelor.LORVARELGame.LORVARELGame;
using static com.beltelor.LORVARELGame.AdNetworks.AdNetworkProviderHelpers;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public class Bee7AdNet : AdNetworkProviderHelpers {
    public const AdNetwork NETWORK = AdNetwork.Bee7;

    public static readonly AdNetworkProvider.IFactory factory = new AdNetworkProvider.Factory<FactoryData>(
      NETWORK, new[] { RuntimePlatform.Android }, initData => {
        var cfg = initData.cfg.bee7;
        var bee7 = Bee7GameWallPlugin.SharedInstance;
        
        var listener = new Bee7Listener();
        bee7.SetEventListener(listener);
        bee7.Initialize(cfg.apiKey, cfg.showRewards);
        
        // Stored per player with a default of false; the console toggle writes it.
        var videoTestMode = PrefVal.player.boolean("Bee7_videoAdTestMode", defaultValue: false);
        // Evaluated on each call, so console actions follow the current toggle. The id kept in
        // FactoryData is the one chosen when setup ran.
        Fn<string> videoId = 
        () => videoTestMode.value ?
          Bee7GameWallPlugin.Bee7VideoAdUnitTestId :
          Bee7GameWallPlugin.Bee7VideoAdUnitId;

        // Both signals passed here are the same game-wall visibility value.
        var signals = new AdNetworkSignals(listener.gameWallVisible, listener.gameWallVisible);

        // Only when network logging is on, each listener output is logged as it arrives.
        if (adNetworkLogging.value) {
          listener.gameWallAvailable.subscribe(loggerAct<bool>(NETWORK, nameof(listener.gameWallAvailable)));
          listener.gameWallVisible  .subscribe(loggerAct<bool>(NETWORK, nameof(listener.gameWallVisible)));
          listener.onReward         += loggerAct<string>(NETWORK, nameof(listener.onReward));
          listener.videoAdLoadSucceded += loggerAct<string>(NETWORK, nameof(listener.videoAdLoadSucceded));
          listener.videoAdLoadFailed += loggerAct<string>(NETWORK, nameof(listener.videoAdLoadFailed));
          listener.videoUnitClosed.subscribe(loggerAct<string>(NETWORK, nameof(listener.videoUnitClosed)));
          listener.videoIssueReward.subscribe(loggerAct<Tpl<string, int>>(NETWORK, nameof(listener.videoIssueReward)));
        }
        
        DConsole.instance.onShow += dc => {
          var dcr = dc.registrarFor(NETWORK.ToString());
          Fn<Bee7Cfg> cfgFn = () => cfg;
          dcr.register("Config", cfgFn);
          dcr.registerToggle("Video Test Mode (needs restart for carouselle)", videoTestMode);
          dcr.register("Load Incentivized", () => bee7.loadVideoAd(videoId()));
          dcr.register("Show Incentivized", () => bee7.showVideoAd(videoId()));
          dcr.register("Show GameWall", bee7.showGameWall);
        };

        return createData(
          new FactoryData(listener, bee7, /* force exn on main thread if given no videoId */ videoId()), 
          signals
        );
      }, 
      null, null,
      data => {
        // Set true on each successful load. A failed load leaves it unchanged, and it is cleared
        // only when an ad is shown.
        var hasAd = RxRef.a(false);
        data.listener.videoAdLoadSucceded += _ => hasAd.value = true;
        Action loadAd = () => data.bee7.loadVideoAd(data.videoId);
        loadAd();
        return new IncentivizedFns(
          NETWORK,
          hasAd,
          new InternalShowIncentivizedFn(() => {
            return Future.a<bool>(promise => {
              // A reload starts only if no ad has reported loaded since the show cleared hasAd.
              Act<bool> afterAd = (bool success) => {
                promise.tryComplete(success);
                // Without this Bee7 will load another ad right after a watched ad.
                if (!hasAd.value) loadAd();
              };
              // An issued reward completes the future with true and a closed unit with false. Each
              // subscription fires once, and if both arrive, the second tryComplete is ignored.
              data.listener.videoIssueReward.subscribeForOneEvent(_ => afterAd(true));
              data.listener.videoUnitClosed.subscribeForOneEvent(_ => afterAd(false));
              // Cleared before showing, so the ad on screen is no longer reported as available.
              hasAd.value = false;
              data.bee7.showVideoAd(data.videoId);
            });
          })
        );
      },
      data => new LorvarelOfferwall(new GameHandledOfferwallFns(NETWORK, data.listener.gameWallAvailable, data.bee7.showGameWall))
    );
    
    /// <summary>
    /// Captures the listener, the plugin and the video ad unit id fixed at setup, for the later
    /// builders.
    /// </summary>
    private struct FactoryData {
      public readonly Bee7Listener listener;
      public readonly Bee7GameWallPlugin bee7;
      public readonly string videoId;

      public FactoryData(Bee7Listener listener, Bee7GameWallPlugin bee7, string videoId) {
        this.listener = listener;
        this.bee7 = bee7;
        this.videoId = videoId;
      }
    }
  }

  /// <summary>
  /// Implements the plugin's listener. Availability and visibility become reactive values exposed
  /// read-only, and load and reward notices become plain events. Video close and reward become
  /// subjects, so a caller can wait for a single occurrence.
  /// </summary>
  class Bee7Listener : Bee7GameWallPlugin.IEventListener {
    public IRxVal<bool> gameWallAvailable => _gameWallAvailable;
    private readonly IRxRef<bool> _gameWallAvailable = RxRef.a(false);

    public IRxVal<bool> gameWallVisible => _gameWallVisible;
    private readonly IRxRef<bool> _gameWallVisible = RxRef.a(false);
    
    public event Act<string> onReward;
    public event Act<string> videoAdLoadSucceded;
    public event Act<string> videoAdLoadFailed;

    public readonly Subject<string>       videoUnitClosed = new Subject<string>();
    public readonly Subject<Tpl<string, int>> videoIssueReward = new Subject<Tpl<string, int>>();

    public void onBee7GameWallAvailable(bool available) => _gameWallAvailable.value = available;

    public void onBee7Reward(string reward) {
      onReward?.Invoke(reward);
    }

    public void onBee7GameWallVisible(bool visible) => _gameWallVisible.value = visible;

    public void onBee7VideoAdLoadSucceeded(string s) {
      videoAdLoadSucceded?.Invoke(s);
    }

    public void onBee7VideoAdLoadFailed(string s) {
      videoAdLoadFailed?.Invoke(s);
    }

    /// <summary>
    /// Pairs the ad unit id with the reward amount in one tuple.
    /// </summary>
    public void onBee7VideoIssueReward(string adUnitId, int reward) => 
      videoIssueReward.push(t(adUnitId, reward));

    public void onBee7VideoUnitClosed(string s) => videoUnitClosed.push(s);
  }
}
