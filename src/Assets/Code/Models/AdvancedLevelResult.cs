namespace Assets.Code.Models {
  /// <summary>The stars of an Advanced level after a play, and whether its best time fell.</summary>
  public class AdvancedLevelResult {
    public enum StarState { NOT_GOT, GOT_BEFORE, GOT_NOW }

    /// <summary>star1: finished; star2, star3: the level's two achievements; specialStar: a perfect run.</summary>
    public readonly StarState star1, star2, star3, specialStar;
    public readonly bool newRecord;

    public AdvancedLevelResult(StarState star1, StarState star2, StarState star3, StarState specialStar, bool newRecord) {
      this.star1 = star1;
      this.star2 = star2;
      this.star3 = star3;
      this.specialStar = specialStar;
      this.newRecord = newRecord;
    }
  }
}
