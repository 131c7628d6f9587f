using System;
using System.Collections.Immutable;
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame {
  public static class LORVARELSettings {
    /// <summary>
    /// Base URLs of the config server, tried in order: the setting GAME_CONFIG_URL (read at each load), else this machine.
    /// </summary>
    public static ImmutableArray<string> configurationUrls => ImmutableArray.Create(
      Environment.GetEnvironmentVariable("GAME_CONFIG_URL") ?? "http://localhost:8080/"
    );

    /// <summary>The name of the game: its flavor's.</summary>
    public static string appName => FKRsGeneratedBuildInfo.flavor.ToString();

    /// <summary>The screen the player is on, as the game last reported it.</summary>
    public static Option<ScreenChangeData> currentScreen = F.none<ScreenChangeData>();
  }
}
