/*
 * Builds the Android-only Kidoz provider on top of the static KidozSDK.Kidoz API. Init optionally
 * hooks each SDK event to a logger, then creates a persistent GameObject with the Kidoz component
 * and initializes it with the publisher ID and security token. Panel expand and collapse drive one
 * reactive flag, which is passed as both signals. The provider supplies interstitial and offerwall
 * functions but no banner or incentivized ones. Most SDK calls here return an int status that
 * checkStatus treats as success only when it is 0, logging an error otherwise.
 */
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.LORVARELGame.Configuration;
using UnityEngine;
using DConsole = com.beltelor.LORVARELLib.Components.DebugConsole.DConsole;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>
  /// https://www.kidoz.net/wp-content/uploads/2019/06/Kidoz_Full_SDK_Docums_Generic_v5.2.21-1.pdf
  /// https://github.com/Kidoz-LTD/KidozSDK
  /// If you are in Kidoz, always look at source code to figure out what the methods do and when 
  /// you can call them. Fish out wiki entries in their code and read it while experimenting.
  /// </summary>
  class KidozAdNet : AdNetworkProviderHelpers {
    const AdNetwork NETWORK = AdNetwork.Kidoz;

    public static readonly AdNetworkProvider.IFactory factory = 
      new AdNetworkProvider.Factory<FactoryData>(
        NETWORK, new[] {RuntimePlatform.Android},
        initData => {
          var cfg = initData.cfg;
          var kidozCfg = cfg.kidoz;
          // Subscribes a logger to each SDK event only when ad-network logging is on at init time.
          if (LORVARELGame.adNetworkLogging.value) {
            KidozSDK.Kidoz.viewOpened += logger<string>(NETWORK, "viewOpened");
            KidozSDK.Kidoz.viewClosed += logger<string>(NETWORK, "viewClosed");
            KidozSDK.Kidoz.feedReady += logger<string>(NETWORK, "feedReady");
            KidozSDK.Kidoz.panelExpand += logger<string>(NETWORK, "panelExpand");
            KidozSDK.Kidoz.panelCollapse += logger<string>(NETWORK, "panelCollapse");
            KidozSDK.Kidoz.panelReady += logger<string>(NETWORK, "panelReady");
            KidozSDK.Kidoz.bannerReady += logger<string>(NETWORK, "bannerReady");
            KidozSDK.Kidoz.bannerShow += logger<string>(NETWORK, "bannerShow");
            KidozSDK.Kidoz.bannerHide += logger<string>(NETWORK, "bannerHide");
            KidozSDK.Kidoz.bannerContentLoaded += logger<string>(NETWORK, "bannerContentLoaded");
            KidozSDK.Kidoz.bannerContentLoadFailed += logger<string>(NETWORK, "bannerContentLoadFailed");
            KidozSDK.Kidoz.interstitialOpen += logger<string>(NETWORK, "interstitialOpen");
            KidozSDK.Kidoz.interstitialReady += logger<string>(NETWORK, "interstitialReady");
            KidozSDK.Kidoz.interstitialClose += logger<string>(NETWORK, "interstitialClose");
            KidozSDK.Kidoz.interstitialOnLoadFail += logger<string>(NETWORK, "interstitialOnLoadFail");  
            if (Log.isDebug) Log.rdebug("Kidoz offerwall created");
          }

          // The GameObject is named after the network, and DontDestroyOnLoad keeps it, and so the
          // Kidoz component, alive across scene loads. init is called on the component once it has
          // been added.
          var kidozKit = new GameObject(NETWORK.ToString());
          Object.DontDestroyOnLoad(kidozKit);
          var kidoz = kidozKit.AddComponent<KidozSDK.Kidoz>();
          kidoz.init(kidozCfg.publisherID, kidozCfg.securityToken);

          // The state of the view advertising is changed and expanded. The user does not 
          // currently surf in the ad (Streaming New Media - Surface) and not recoverable.
          var disableUiAndSound = RxRef.a(false);
          // Both handlers ignore the event's string argument. The same ref is returned below as
          // both the UI and the sound signal.
          KidozSDK.Kidoz.panelExpand += (string _) => disableUiAndSound.value = true;
          KidozSDK.Kidoz.panelCollapse += (string _) => disableUiAndSound.value = false;

          // Console commands call the SDK directly, without checkStatus.
          DConsole.instance.onShow += dc => {
            var registrar = dc.registrarFor(NETWORK.ToString());

            registrar.register("Show Feed View", KidozSDK.Kidoz.showFeedView);
            
            // Registers one "Add panel" command for every pair of panel type and handle position.
            foreach (var panelType in EnumUtils.GetValues<KidozSDK.Kidoz.PANEL_TYPE>()) {
              foreach (var handlePosition in EnumUtils.GetValues<KidozSDK.Kidoz.HANDLE_POSITION>()) {
                registrar.register(
                  $"Add panel [{panelType}, {handlePosition}]", 
                  () => KidozSDK.Kidoz.addPanelToView(panelType, handlePosition)
                );
              }
            }
            foreach (var b in DConsole.bools)
              registrar.register($"Panel visibility={b}", () => KidozSDK.Kidoz.changePanelVisibility(b));
            registrar.register("Expand panel view", KidozSDK.Kidoz.expandPanelView);
            registrar.register("Collapse panel view", KidozSDK.Kidoz.collapsePanelView);
            
            // Turned into a list once because it feeds two loops, one adding banners and one
            // changing the banner position.
            var bps = EnumUtils.GetValues<KidozSDK.Kidoz.BANNER_POSITION>().ToImmutableList();
            foreach (var bp in bps) registrar.register(
              $"Add Banner To View ({bp})", () => KidozSDK.Kidoz.addBannerToView(bp)
            );
            registrar.register("Show banner", KidozSDK.Kidoz.showBanner);
            registrar.register("Hide banner", KidozSDK.Kidoz.hideBanner);
            foreach (var bp in bps)
              registrar.register(
                $"Banner Pos={bp}", () => KidozSDK.Kidoz.changeBannerPosition(bp)
              );

            registrar.register("Interstitial loaded?", KidozSDK.Kidoz.getIsInterstitialLoaded);
            registrar.register("Load Interstitial", () => 
              KidozSDK.Kidoz.loadInterstitialAd(false));
            registrar.register("Show Interstitial", KidozSDK.Kidoz.showInterstitial);
          };

          return createData(
            new FactoryData(kidozCfg, disableUiAndSound),
            new AdNetworkSignals(disableUiAndSound, disableUiAndSound)
          );
        },
        createBannerFns: null,
        data => {
          // Set only by the static interstitialReady event and cleared only after a show below.
          var loaded = false;
          KidozSDK.Kidoz.interstitialReady += _ => loaded = true;
          // A non-zero status from loadInterstitialAd is logged through checkStatus, and loaded
          // stays false until interstitialReady fires.
          System.Action load = () => checkStatus("load interstitial", KidozSDK.Kidoz.loadInterstitialAd(false));
          load();
          return new InterstitialFns(
            NETWORK, refresh: () => { if (!loaded) load();  },
            show: () => {
              // The internal flag is checked first, and then the SDK's own loaded state is
              // confirmed before showing. If the two disagree, a warning is logged and nothing is
              // shown.
              if (loaded) {
                if (KidozSDK.Kidoz.getIsInterstitialLoaded()) 
                  checkStatus("show interstitial", KidozSDK.Kidoz.showInterstitial());
                else if (Log.isWarn) Log.warn(
                  $"Kidoz interstitial loaded internal={loaded} and " +
                  $"SDK={KidozSDK.Kidoz.getIsInterstitialLoaded()} does not match!"
                );
                // Cleared whenever the flag was set, shown or not, so the next refresh loads
                // again. In that case the result is true, and it is false only when nothing was
                // loaded.
                loaded = false;
                return Future.successful(true);
              }
              else return Future.successful(false);
            }
          );
        },
        createIncentivizedFns: null,
        data => {
          // map takes one function per offerwall mode. The first function ignores its value, and
          // the second receives the SDK panel config.
          var offerwallButton = data.cfg.offerwallMode
            .map(
              // The dev's own button
              _ => {
                // Starts true and nothing here sets it back.
                var disableUi = RxRef.a(true);
                // There is no callback when the offerwall closes
                return new GameHandledOfferwallFns(
                  NETWORK, disableUi,
                  () => checkStatus("show feed view", KidozSDK.Kidoz.showFeedView())
                );
              },
              // Included instance of kidoz's sdk panel with a little Kidoz button
              sdkCfg => {
                // The panel is added only when F.lazy is forced, and this one Lazy is shared by
                // the show and hide actions, which read its status through setSdkButtonState.
                var addPanelStatus = F.lazy(() => KidozSDK.Kidoz.addPanelToView(sdkCfg.panelType, sdkCfg.handlePosition));
                return new SdkHandledOfferwallFns(
                  NETWORK,
                  () => setSdkButtonState(addPanelStatus, true),
                  () => {
                    // Hiding collapses the panel, makes it invisible and clears the shared disable
                    // flag, in that order.
                    KidozSDK.Kidoz.collapsePanelView();
                    setSdkButtonState(addPanelStatus, false);
                    data.disableUiAndSound.value = false;
                  }
                );
              }
            );

          // Wraps whichever offerwall functions the mode produced.
          return new LorvarelOfferwall(offerwallButton);
        }
      );

    /// <summary>
    /// Returns true only for status 0. For example, a status of 3 from "show interstitial" logs
    /// "Kidoz show interstitial returned status 3" and returns false.
    /// </summary>
    static bool checkStatus(string name, int status) {
      if (status != 0) {
        Log.error($"Kidoz {name} returned status {status}");
        return false;
      }
      return true;
    }

    /// <summary>
    /// If adding the panel returned a non-zero status, this returns without changing visibility. A
    /// non-zero visibility status is only logged.
    /// </summary>
    static void setSdkButtonState(Lazy<int> addPanelStatus, bool visible) {
      if (!checkStatus("panel init", addPanelStatus.get)) return;
      var changeVisibilityRet =  KidozSDK.Kidoz.changePanelVisibility(visible);
      if (changeVisibilityRet != 0)
        Log.error($"Error while setting kidoz panel visibility to {visible}: {changeVisibilityRet}");
    }

    /// <summary>
    /// Carries the Kidoz config and the shared disable flag, so that the offerwall hide action can
    /// reset the flag.
    /// </summary>
    struct FactoryData {
      public readonly KidozCfg cfg;
      public readonly IRxRef<bool> disableUiAndSound;

      public FactoryData(KidozCfg cfg, IRxRef<bool> disableUiAndSound) {
        this.cfg = cfg;
        this.disableUiAndSound = disableUiAndSound;
      }
    }
  }
}
