using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using static Assets.Code.Models.AdvancedLevelResult;

namespace Assets.Code.Models {
  /// <summary>
  /// A world: its unlock (for good, or for a time that runs out) and the progress of each of its
  /// levels, kept in prefs so that they last from run to run.
  /// </summary>
  public class WorldModel {
    /// <summary>Something to run each time one of the world's levels has loaded.</summary>
    public interface IOnLoad { void run(); }

    public readonly WorldBinding binding;
    public readonly string name;
    public readonly IPrefStoredPurchase purchaseInfo;
    public readonly ImmutableArray<CarsSkinModel> carsSkinModels;
    public readonly List<IOnLoad> onLoadCallbacks = new List<IOnLoad>();

    readonly LORVARELAnalytics analytics;
    readonly PrefVal<bool> unlocked;
    readonly PrefVal<DateTime> unlockedUntil;
    readonly LevelProgress[] levels;
    readonly IRxRef<int> _levelsCompleted, _totalStars;
    public IRxVal<int> levelsCompleted => _levelsCompleted;
    /// <summary>Every star got in the world's levels: four a level at most.</summary>
    public IRxVal<int> totalStars => _totalStars;

    /// <summary>Levels won so far, in every world.</summary>
    internal static PrefVal<int> levelsWon => PrefVal.player.integer("levels-won", 0);

    class LevelProgress {
      public readonly PrefVal<bool> completed, achievement1, achievement2, perfectRun;
      public readonly PrefVal<Duration> bestTime;
      /// <summary>Plays started until the level was first won.</summary>
      public readonly PrefVal<int> tries;

      public LevelProgress(string prefix) {
        completed = PrefVal.player.boolean(prefix + "completed", false);
        achievement1 = PrefVal.player.boolean(prefix + "achievement1", false);
        achievement2 = PrefVal.player.boolean(prefix + "achievement2", false);
        perfectRun = PrefVal.player.boolean(prefix + "perfect", false);
        bestTime = PrefVal.player.duration(prefix + "best-time", new Duration(0));
        tries = PrefVal.player.integer(prefix + "tries", 0);
      }

      public int stars =>
        new[] { completed, achievement1, achievement2, perfectRun }.Count(s => s.value);
    }

    public WorldModel(DataForGameType.World data, ITLPIAB iab, LORVARELAnalytics analytics) {
      this.analytics = analytics;
      binding = data.binding;
      name = binding.name;
      purchaseInfo = iab.getPurchase(data.iap.skuForCurrentPlatform);
      carsSkinModels = data.cars.Select(c => new CarsSkinModel(c, iab)).ToImmutableArray();
      var prefix = "world|" + name + "|";
      unlocked = PrefVal.player.boolean(prefix + "unlocked", data.free);
      unlockedUntil = PrefVal.player.dateTime(prefix + "unlocked-until", new DateTime(2000, 1, 1));
      levels = Enumerable.Range(0, binding.numberOfLevels).Select(i => new LevelProgress(prefix + "level" + i + "|")).ToArray();
      _levelsCompleted = RxRef.a(0);
      _totalStars = RxRef.a(0);
      refreshCounts();
    }

    public bool isUnlocked => unlocked.value || purchaseInfo.purchased.value;
    public bool isUnlockedTimed => DateTime.Now < unlockedUntil.value;

    public void unlockPermanently() { unlocked.value = true; }
    public void unlockTimed(int seconds) { unlockedUntil.value = DateTime.Now.AddSeconds(seconds); }

    /// <summary>The first level is always open; each next one once the one before it is won.</summary>
    public bool canPlayLevel(LevelId id) => id.value == 0 || levels[id.value - 1].completed.value;

    /// <summary>The level's name, which is also its scene's name.</summary>
    public string getLevelLabel(LevelNumber level) => name + " " + level.value;

    /// <summary>Finished, the first achievement, the second, a perfect run.</summary>
    public Tpl<bool, bool, bool, bool> getCompletedAchievements(LevelId id) {
      var l = levels[id.value];
      return F.t(l.completed.value, l.achievement1.value, l.achievement2.value, l.perfectRun.value);
    }

    /// <summary>The best winning time in seconds, 0 before the first win.</summary>
    public float bestTime(LevelId id) => levels[id.value].bestTime.value.millis / 1000f;

    public void levelStarted(LevelNumber number) {
      var level = levels[((LevelId) number).value];
      if (!level.completed.value) level.tries.value++;
    }

    /// <summary>
    /// Records the play and reports it. Returns the stars and the record when the play has the
    /// Advanced flavor's data.
    /// </summary>
    public Option<AdvancedLevelResult> levelCompleted(LevelNumber number, LevelCompletedData data) {
      var id = (LevelId) number;
      var level = levels[id.value];
      var firstWin = data.won && !level.completed.value;
      analytics.report(new AE_LevelFinished(
        getLevelLabel(number), data.won, data.fps, firstWin ? F.some(level.tries.value) : F.none<int>()
      ));
      if (data.won) levelsWon.value++;

      var result = data.advancedData.map(advanced => {
        var achievements = binding.getAchievements(id);
        var best = level.bestTime.value.millis;
        var time = Mathf.RoundToInt(data.time * 1000);
        var newRecord = data.won && best > 0 && time < best;
        if (data.won && (best == 0 || time < best)) level.bestTime.value = new Duration(time);
        return new AdvancedLevelResult(
          star(level.completed, data.won),
          star(level.achievement1, data.won && achievements.achievement1.achieved(data)),
          star(level.achievement2, data.won && achievements.achievement2.achieved(data)),
          star(level.perfectRun, data.won && advanced.perfectRun),
          newRecord
        );
      });
      if (data.won) level.completed.value = true;
      refreshCounts();
      return result;
    }

    static StarState star(PrefVal<bool> got, bool gotNow) {
      if (got.value) return StarState.GOT_BEFORE;
      if (!gotNow) return StarState.NOT_GOT;
      got.value = true;
      return StarState.GOT_NOW;
    }

    void refreshCounts() {
      _levelsCompleted.value = levels.Count(l => l.completed.value);
      _totalStars.value = levels.Sum(l => l.stars);
    }
  }
}
