using System;
using Assets.Code.GameType;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// GreedyGame's native ads in the game: the float unit (an offerwall button) and the texture that
  /// replaces the main logo, each once the campaign has it.
  /// </summary>
  public class GreedyGameLORVARELManager {
    public class FloatUnit {
      public readonly Action clicked;
      public readonly Texture2D texture;

      public FloatUnit(Action clicked, Texture2D texture) {
        this.clicked = clicked;
        this.texture = texture;
      }
    }

    readonly GreedyGameLORVARELInit init;
    /// <summary>Never completes when the campaign has no float unit.</summary>
    public readonly Future<FloatUnit> floatUnitF;
    /// <summary>Never completes when the campaign has no logo.</summary>
    public readonly Future<Texture2D> mainLogoF;

    public GreedyGameLORVARELManager(GreedyGameLORVARELInit init, GreedyGameData data) {
      this.init = init;
      floatUnitF = unitTexture(data.floatUnit).map(t => new FloatUnit(() => init.agent.unitClicked(data.floatUnit), t));
      mainLogoF = unitTexture(data.mainLogoUnit);
    }

    public bool nativeAdsAvailable => init.available.value.getOrElse(false);

    Future<Texture2D> unitTexture(string unitId) =>
      init.available.map(a => a ? init.agent.unitTexture(unitId) : F.none<Texture2D>()).extract();
  }
}
