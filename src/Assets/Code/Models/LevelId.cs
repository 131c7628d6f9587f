namespace Assets.Code.Models {
  /// <summary>A level's place in its world, from 0 (the level button's position).</summary>
  public struct LevelId {
    public readonly int value;

    public LevelId(int value) { this.value = value; }

    public static explicit operator LevelNumber(LevelId id) => new LevelNumber(id.value + 1);
  }

  /// <summary>A level's number as players see it, from 1.</summary>
  public struct LevelNumber {
    public readonly int value;

    public LevelNumber(int value) { this.value = value; }

    public LevelNumber next => new LevelNumber(value + 1);

    public static implicit operator LevelId(LevelNumber number) => new LevelId(number.value - 1);
  }
}
