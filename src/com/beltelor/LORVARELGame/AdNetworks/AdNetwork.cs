namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>
  /// Every network the mediator can show ads through; the config names them by these names.
  /// </summary>
  public enum AdNetwork {
    AdBuddiz, AdColony, AdMob, AppLovin, Bee7, Inneractive, Kidoz, SuperAwesome, SuperAwesomeVideo, Supersonic,
    GreedyGame, TestNetwork
  }

  public static class AdNetworkNames {
    public static string name(AdNetwork network) => network.ToString();
  }

  public enum AdFormat { Banner, Interstitial, Incentivized }
}
