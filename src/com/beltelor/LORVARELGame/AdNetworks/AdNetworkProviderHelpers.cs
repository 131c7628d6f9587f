/*
 * Shared helpers for the network classes: building init results, logging tagged with the network
 * name, a tablet check, a standard banner wrapper, and debug console entries for banners and
 * interstitials.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Android.Ads;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>
  /// Shared by the network classes, which derive from it to call these unqualified.
  /// </summary>
  public class AdNetworkProviderHelpers {
    /// <summary>
    /// Giving no signals means AdNetworkSignals.empty.
    /// </summary>
    public static AdNetworkProvider.InitResult<A> createData<A>(A data) =>
      createData(data, AdNetworkSignals.empty);

    public static AdNetworkProvider.InitResult<A> createData<A>(A data, AdNetworkSignals signals) =>
      new AdNetworkProvider.InitResult<A>(data, signals);

    public static void log0(AdNetwork network, string name) => Log.info($"[{network}] {name}");

    public static void log(AdNetwork network, string name, object msg) => Log.info($"[{network}] {name}: {msg}");

    /// <summary>
    /// The three logger forms write the same log line; they differ only in the delegate type the
    /// caller needs.
    /// </summary>
    public static Action<A> logger<A>(AdNetwork network, string name) => a => log(network, name, a);
    public static Action logger0(AdNetwork network, string name) => () => log0(network, name);
    public static Act<A> loggerAct<A>(AdNetwork network, string name) => a => log(network, name, a);

    public static IEnumerable<BannerCfg.Type> bannerTypes => EnumUtils.GetValues<BannerCfg.Type>();

    /// <summary>A screen of 7 inches or more across counts as a tablet.</summary>
    public static bool isTablet {
      get {
        // A DPI of zero, which Unity reports when it is unknown, would make the division
        // meaningless, so such screens count as phones.
        if (Screen.dpi <= 0) return false;
        var w = Screen.width / Screen.dpi;
        var h = Screen.height / Screen.dpi;
        // Diagonal in inches. Example: a 1536x2048 screen at 264 dpi is about 5.82 by 7.76 inches,
        // so its diagonal is about 9.7 and it counts as a tablet.
        return Math.Sqrt(w * w + h * h) >= 7;
      }
    }

    /// <summary>Shows the banner once it has loaded.</summary>
    public static BannerFns standardBannerFns(AdNetwork network, StandardBanner banner, Fn<bool> isLoaded) =>
      new BannerFns(
        network,
        () => {
          // Returns false until the banner is loaded, so the mediator moves on to the next
          // network's banner.
          if (!isLoaded()) return false;
          banner.show();
          return true;
        },
        banner.hide
      );

    public static void registerBannerDConsole<A>(DConsoleRegistrar r, string name, Fn<A> create) where A : StandardBanner {
      var banner = F.none<A>();
      // Reads the banner variable at call time, so Load, Show and Hide act on the banner that
      // Create made most recently.
      var has = new HasObjFn<A>(() => banner);
      r.register($"Create {name}", () => banner = F.some(create()));
      r.register($"Load {name}", has, b => b.load());
      r.register($"Show {name}", has, b => b.show());
      r.register($"Hide {name}", has, b => b.hide());
    }

    public static void registerInterstitialDConsole<A>(DConsoleRegistrar r, string name, Fn<A> create) where A : StandardInterstitial {
      var interstitial = F.none<A>();
      var has = new HasObjFn<A>(() => interstitial);
      r.register($"Create {name}", () => interstitial = F.some(create()));
      r.register($"Load {name}", has, i => i.load());
      r.register($"Show {name}", has, i => i.show());
    }
  }
}
