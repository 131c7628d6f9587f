// Stand-in for the GreedyGame SDK (GreedyGame.Runtime): an agent that initialises and has no native ad campaign to give.
namespace GreedyGame.Runtime {
  public interface IAgentListener {
    void onAvailable(string campaignId);
    void onUnavailable();
    void onError(string error);
  }

  public class GreedyGameAgent {
    public static readonly GreedyGameAgent Instance = new GreedyGameAgent();

    /// <summary>Initialises and answers at once that no campaign is available.</summary>
    public void init(IAgentListener listener) => listener.onUnavailable();

    /// <summary>The texture of a native ad unit, null while no campaign has one.</summary>
    public UnityEngine.Texture2D getNativeUnitTexture(string unitId) => null;

    /// <summary>Opens the SDK's engagement window for the unit.</summary>
    public void showEngagementWindow(string unitId) => System.Console.WriteLine("[ad] GreedyGame engagement window shown");
  }
}
