namespace Assets.Code.Screens.enums {
  public enum ScreensEnum {
    Start, CarSelect, LevelSelect, WorldSelect, WorldUnlock, NoAds, Play, LevelFinished, ParentalGate, Settings,
    Lottery, Currency
  }

  /// <summary>The rate-us mascot's animator triggers, by name.</summary>
  public enum MascotTriggers { eyes, jump, sad, scale, talk }
}
