/*
 * Maps screen names and mascot trigger names to enum values by exact, case-sensitive string
 * comparison. The Either form keeps an error message for unknown screen names, while the Option
 * form drops it. Each Forwarder name maps to the same value as its base screen name.
 */
using game_general;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Screens.enums {
  public static class ScreensEnumExts {
    public static Option<ScreensEnum> parseScreensEnum(this string name) =>
      parseScreensEnumE(name).rightValue;

    /// <summary>
    /// A null name matches no case, so it gives the Left message rather than throwing.
    /// </summary>
    public static Either<string, ScreensEnum> parseScreensEnumE(this string name) =>
      name == "Start" ? Either<string, ScreensEnum>.Right(ScreensEnum.Start) :
      name == "Car Select" || name == "Car Select Forwarder" ? Either<string, ScreensEnum>.Right(ScreensEnum.CarSelect) :
      name == "Level Select" || name == "Level Select Forwarder" ? Either<string, ScreensEnum>.Right(ScreensEnum.LevelSelect) :
      name == "World Select" ? Either<string, ScreensEnum>.Right(ScreensEnum.WorldSelect) :
      name == "World Unlock" ? Either<string, ScreensEnum>.Right(ScreensEnum.WorldUnlock) :
      name == "No Ads" ? Either<string, ScreensEnum>.Right(ScreensEnum.NoAds) :
      name == "Play" ? Either<string, ScreensEnum>.Right(ScreensEnum.Play) :
      name == "Level Finished" || name == "Level Finished Forwarder" ? Either<string, ScreensEnum>.Right(ScreensEnum.LevelFinished) :
      name == "Parental Gate" ? Either<string, ScreensEnum>.Right(ScreensEnum.ParentalGate) :
      name == "Settings" ? Either<string, ScreensEnum>.Right(ScreensEnum.Settings) :
      name == "Lottery" ? Either<string, ScreensEnum>.Right(ScreensEnum.Lottery) :
      name == "Currency Dialogs" ? Either<string, ScreensEnum>.Right(ScreensEnum.Currency) :
      Either<string, ScreensEnum>.Left($"Unkown screen name '{name}'");
  }

  public class MascotTriggersParser {
    /// <summary>
    /// Returns none for any name other than the five listed, including differently cased forms such
    /// as Eyes.
    /// </summary>
    public static Option<MascotTriggers> getEnumFromString(string name) {
      if (name == "eyes") return F.some(MascotTriggers.eyes);
      if (name == "jump") return F.some(MascotTriggers.jump);
      if (name == "sad") return F.some(MascotTriggers.sad);
      if (name == "scale") return F.some(MascotTriggers.scale);
      if (name == "talk") return F.some(MascotTriggers.talk);
      return F.none<MascotTriggers>();
    }
  }
}
