using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>How a play of a level ended, as the play screen reports it.</summary>
  public class LevelCompletedData {
    public readonly bool won;
    /// <summary>Coins picked up on the way.</summary>
    public readonly int coins;
    /// <summary>Achievement stars picked up on the way.</summary>
    public readonly int stars;
    /// <summary>Play time in seconds.</summary>
    public readonly float time;
    /// <summary>The average frames per second of the play.</summary>
    public readonly float fps;
    public readonly Option<LevelCompletedAdvancedData> advancedData;
    public readonly float distance;
    public readonly Option<FinishPlace> finishPlaceOpt;

    public LevelCompletedData(
      bool won, int coins, int stars, int clickGoCount, float playTime, float fps,
      Option<LevelCompletedAdvancedData> advancedData, float distance, Option<FinishPlace> finishPlace
    ) {
      this.won = won;
      this.coins = coins;
      this.stars = stars;
      time = playTime;
      this.fps = fps;
      this.advancedData = advancedData;
      this.distance = distance;
      finishPlaceOpt = finishPlace;
    }

    /// <summary>Levels won so far, in every world and every run; counts this play once the world has recorded it.</summary>
    public IRxVal<uint> finishedTimes => RxRef.a((uint) WorldModel.levelsWon.value);
  }

  /// <summary>The Advanced flavor's tricks in one play.</summary>
  public class LevelCompletedAdvancedData {
    public readonly int backflips, frontflips;
    /// <summary>Finished without a crash.</summary>
    public readonly bool perfectRun;

    public LevelCompletedAdvancedData(int backflips, int frontflips, bool perfectRun) {
      this.backflips = backflips;
      this.frontflips = frontflips;
      this.perfectRun = perfectRun;
    }
  }

  /// <summary>The place in a race, from 1.</summary>
  public struct FinishPlace {
    public readonly uint place;

    public FinishPlace(uint place) { this.place = place; }
  }
}
