namespace Assets.Code.Init {
  /// <summary>The loading stages, in the order Loader and InitializationController run them.</summary>
  public enum InitStageName {
    StartFetchConfigs, MiscInit, WaitingForConfigs, ParsingGameConfig, InitLORVARELGame, ModelsInit,
    BatchInit, LORVARELAdsInit, MainInitAds, MainInitScreens, MainInitPurchases, MainInitRest, GC
  }
}
