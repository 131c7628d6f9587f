public static class Defines {
  /// <summary>When true, everything counts as bought. Off: content is unlocked only by playing or paying.</summary>
  public const bool ALL_CONTENT_UNLOCKED = false;
}
