/// <summary>The optional parts this build is made with.</summary>
public static class Parts {
  public const bool
    greedygame = true,
    tlpgame_ads = true;
}
