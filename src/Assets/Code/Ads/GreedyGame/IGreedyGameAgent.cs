using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using GreedyGame.Runtime;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// The GreedyGame SDK as the game uses it: a campaign brings one native ad texture per unit, and
  /// a click on a unit opens the SDK's engagement window.
  /// </summary>
  public interface IGreedyGameAgent {
    /// <summary>Starts the SDK. Completes with whether a campaign is available.</summary>
    Future<bool> init();
    Option<Texture2D> unitTexture(string unitId);
    void unitClicked(string unitId);
  }

  /// <summary>The agent on a device: the SDK itself.</summary>
  public class RealGreedyGameAgent : IGreedyGameAgent {
    readonly GreedyGameAgent agent;

    public RealGreedyGameAgent(GreedyGameAgent agent) { this.agent = agent; }

    public Future<bool> init() => Future<bool>.async(p => agent.init(new Listener(p)));

    public Option<Texture2D> unitTexture(string unitId) => F.opt(agent.getNativeUnitTexture(unitId));

    public void unitClicked(string unitId) => agent.showEngagementWindow(unitId);

    class Listener : IAgentListener {
      readonly Promise<bool> promise;

      public Listener(Promise<bool> promise) { this.promise = promise; }

      public void onAvailable(string campaignId) => promise.tryComplete(true);
      public void onUnavailable() => promise.tryComplete(false);
      public void onError(string error) => promise.tryComplete(false);
    }
  }

  /// <summary>
  /// The agent in the editor, where the SDK does not run: its campaign is the textures, by unit,
  /// that come through the future.
  /// </summary>
  public class FakeGreedyGameAgent : IGreedyGameAgent {
    readonly Future<Dictionary<string, Texture2D>> textures;

    public FakeGreedyGameAgent(Future<Dictionary<string, Texture2D>> textures) { this.textures = textures; }

    public Future<bool> init() => textures.map(_ => true);

    public Option<Texture2D> unitTexture(string unitId) =>
      textures.value.flatMap(d => d.get(unitId));

    public void unitClicked(string unitId) => Log.info("GreedyGame engagement window: " + unitId);
  }
}
