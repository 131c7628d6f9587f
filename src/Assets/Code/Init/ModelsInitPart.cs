/*
 * Builds one model per world of the game data, then gathers the car skin models of all worlds into
 * one flat array.
 */
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.GameType;
using Assets.Code.Models;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Utilities;

namespace Assets.Code.Init {
  /// <summary>The models of the game data's worlds and of all their cars.</summary>
  public class ModelsInitPart {
    public readonly ImmutableArray<WorldModel> wModels;
    public readonly ImmutableArray<CarsSkinModel> cModels;

    public ModelsInitPart(DataForGameType gameData, ITLPIAB iab, LORVARELAnalytics analytics, ITiming timing) {
      wModels = gameData.worlds.Select(w => new WorldModel(w, iab, analytics)).ToImmutableArray();
      // Cars are flattened world by world, so their order follows the worlds' order and then each
      // world's own car order.
      cModels = wModels.SelectMany(w => w.carsSkinModels).ToImmutableArray();
    }
  }
}
