using System;

namespace Assets.Code.Utils {
  /// <summary>
  /// Developer shortcuts (keys in play, faked rewarded videos, short world unlocks). Off unless the
  /// setting GAME_TESTING_SHORTCUTS is "1".
  /// </summary>
  public static class TestingShortcuts {
    public static bool enabled { get; private set; }

    public static void init() {
      enabled = Environment.GetEnvironmentVariable("GAME_TESTING_SHORTCUTS") == "1";
    }
  }
}
