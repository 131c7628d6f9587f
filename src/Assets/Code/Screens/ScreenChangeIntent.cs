using Assets.Code.Models;

namespace Assets.Code.Screens {
  /// <summary>
  /// Why a screen was opened. It is kept with the screen in the history, so the same screen opened
  /// for two reasons makes two entries.
  /// </summary>
  public interface IScreenChangeIntent {}

  /// <summary>A screen opened for no particular reason.</summary>
  public class DefaultIntent : IScreenChangeIntent {
    public static readonly DefaultIntent instance = new DefaultIntent();

    DefaultIntent() {}

    public override string ToString() => "DefaultIntent";
  }

  /// <summary>The coin shop opened to get the coins that buying this world lacks.</summary>
  public class BuyWorldIntent : IScreenChangeIntent {
    public readonly WorldModel world;

    public BuyWorldIntent(WorldModel world) { this.world = world; }

    public override string ToString() => $"BuyWorldIntent[{world.name}]";
  }
}
