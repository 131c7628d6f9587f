/// <summary>
/// Build info. One build runs any flavor: the start sets it before the Loader scene loads.
/// </summary>
public static class FKRsGeneratedBuildInfo {
  public static GameFlavor flavor = GameFlavor.FKRs;
}

public enum GameFlavor { FKRs, Pony, Advanced }
