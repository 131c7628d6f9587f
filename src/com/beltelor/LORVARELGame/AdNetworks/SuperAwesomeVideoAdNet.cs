/*
 * Registers the SuperAwesome video network as an ad network factory for Android only. Its data is
 * built from the SuperAwesome config, and its interstitials create a video ad and call play on it.
 */
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using SuperAwesome;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  class SuperAwesomeVideoAdNet : SuperAwesomeHelpers {
    const AdNetwork NETWORK = AdNetwork.SuperAwesomeVideo;

    /// <summary>
    /// The video is built inside a lambda, so it is created only when the helper invokes that
    /// lambda, not when the factory is built.
    /// </summary>
    public static readonly AdNetworkProvider.IFactory factory = new AdNetworkProvider.Factory<SuperAwesomeCfg>(
      AdNetwork.SuperAwesomeVideo, new[] { RuntimePlatform.Android },
      _ => createData(_.cfg.superAwesome), createInterstitialFns: data =>
        createInterstitialFns(NETWORK, () => createVideo(NETWORK, data), ad => ad.play())
    );
  }
}
