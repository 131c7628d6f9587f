using System.Collections.Immutable;

namespace Assets.Code.Configuration {
  /// <summary>What a won level gives: a locked car, or coins for the distance driven.</summary>
  public class LevelFinishRewards {
    public struct Range {
      public readonly float from, to;

      public Range(float from, float to) {
        this.from = from;
        this.to = to;
      }
    }

    /// <summary>Counts of won levels at which a car is sure.</summary>
    public readonly ImmutableArray<uint> guaranteedCarWinningAfter;
    /// <summary>The chance of a car otherwise, 0 to 1.</summary>
    public readonly float baseCarWinningChance;
    public readonly float coinsPerUnit;
    /// <summary>The coins grow by a random share between from and to.</summary>
    public readonly Range randomBar;

    public LevelFinishRewards(
      ImmutableArray<uint> guaranteedCarWinningAfter, float baseCarWinningChance, float coinsPerUnit, Range randomBar
    ) {
      this.guaranteedCarWinningAfter = guaranteedCarWinningAfter;
      this.baseCarWinningChance = baseCarWinningChance;
      this.coinsPerUnit = coinsPerUnit;
      this.randomBar = randomBar;
    }
  }
}
