using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>The age question: the main scene hands over its prefab.</summary>
  public static class AgeQuestionAdNet {
    public static Option<AgeQuestionBinding> prefab = F.none<AgeQuestionBinding>();
  }
}
